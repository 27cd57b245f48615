// Stand-in for the NGUI toolkit: NGUIDebug, an on-screen log; here it writes to stdout.
public static class NGUIDebug
{
    public static void Log(string text)
    {
        System.Console.WriteLine(text);
    }
}
