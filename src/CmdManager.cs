/*
 * Runs each command immediately and keeps every executed command in a static list until ClearList
 * empties it.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CmdManager {
    private static List<Command> commandList = new List<Command> ();

    public static void ExecCommand(Command cmd) {
        cmd.execute();
        commandList.Add(cmd);
    }

    public static void ClearList() {
        commandList.Clear();
    }
}
