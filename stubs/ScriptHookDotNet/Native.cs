// Stand-in for GTA IV's .NET ScriptHook: calls of the game's native functions, printed one a line.
using System;

namespace GTA.Native
{
    public static class Function
    {
        public static void Call(string name, params object[] arguments) =>
            Console.WriteLine("native " + name + "(" + string.Join(", ", arguments) + ")");
    }
}
