// The start: the game at its first scene, reading the host's commands from standard input (see README.md).
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Host.Loop(System.Console.In);
    }
}
