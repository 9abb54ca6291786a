using System;
using UnityEngine;

/// <summary>
/// The start: builds the main scene, then reads one command a line and prints the screen after
/// each, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Player player = new Player();
        Console.Write(player.Screen());
        string line;
        while (!Application.QuitCalled && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!player.Run(line))
            {
                Console.WriteLine("commands: tick S, buy, shop, speedup, menu, sound, vibration, drag A B, run A, sell A, tap A, lap, pig, gift, collect double|close, shopbuy N, shopfree N, shopclose, back");
                continue;
            }
            Console.Write(player.Screen());
        }
        if (Application.QuitCalled)
        {
            Console.WriteLine("the game has quit");
        }
    }
}
