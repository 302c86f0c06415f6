using System;

namespace Example
{
    /// <summary>
    /// The host console program: boots the game and runs the commands read from standard input,
    /// one a line, until "quit" or the end of the input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            foreach (string output in Host.Boot()) Console.WriteLine(output);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                foreach (string output in Host.Execute(line)) Console.WriteLine(output);
            }
        }
    }
}
