/*
 * Echoes each command line with a "> " prefix, then prints every answer line the host returns for
 * it. The loop ends when standard input ends and ReadLine returns null.
 */
using System;

// Starts the game and reads commands from standard input, one a line.
public static class Program
{
    public static void Main()
    {
        Host host = new Host();
        Console.WriteLine("Game started. Commands: open, close, click, hover, slide, pick, tick, type, press, drag, scroll, frame, wait, show, pref, world, mouse, engine, tooltip, buff, assemble.");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped; the "#" test runs on the untrimmed line, so only a "#" in
            // the first column marks a comment.
            if (line.Trim().Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            foreach (string answer in host.Run(line))
            {
                Console.WriteLine(answer);
            }
        }
    }
}
