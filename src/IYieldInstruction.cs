// Mimics a Coroutine.

public interface IYieldInstruction
{
    /// <summary>
    /// Polled to decide when waiting on this operation can stop.
    /// </summary>
    bool IsFinished { get; }

    void Cancel();
}
