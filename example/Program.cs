/*
 * The start: builds the game's scene and plays it in the stand-in for Unity's player, with typed
 * commands from standard input and the screen on standard output.
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        UnityPlayer.Play(MainScene.Build(), Console.In, Console.Out);
    }
}
