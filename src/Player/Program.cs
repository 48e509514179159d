using System;
using UnityEngine;

//ゲームの起動：シーンを組み立ててプレイヤーのループとコンソールに渡す
public static class Program
{
	public static void Main(string[] args)
	{
		// Builds the named scene, GameTitle by default, then hands stdin to the console.
		string scene = args.Length > 0 ? args[0] : "GameTitle";
		GameScenes.Register();
		Player.LoadScene(scene);
		PlayerConsole.Run(Console.In);
	}
}
