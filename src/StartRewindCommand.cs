/*
 * Pressing the button runs the base handling, then starts a rewind on the shared recorder.
 */
using GameStateRecording;
using UnityEngine;

public class StartRewindCommand : ButtonCommand
{

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        GameStateRecorder.Instance.StartRewind();
    }


}
