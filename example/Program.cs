using System;

/// <summary>
/// The host's part: builds the stage and plays it from commands read one a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var stage = new Stage();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                stage.Run(line);
                Console.WriteLine("> " + line.Trim() + Environment.NewLine + stage.Report());
            }
        }
    }
}
