/*
 * Abstract singleton base for scene states; subclasses implement Enter and Exit, which receives
 * the next scene.
 */
using UnityEngine;

public abstract class GameScene : MonoBehaviourSingleton<GameScene>
{
    public enum GameScenes
    {
        Title,
        Game,
        Tutorial
    };

    public GameScenes gameScene;

    public abstract void Enter();
    public abstract void Exit(GameScenes nextState);
}
