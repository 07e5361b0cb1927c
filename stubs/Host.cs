// A plain stand-in for the Kiln host's API, not the host itself: only the members that
// the mod and Program.cs call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Kiln;

public abstract class Mod
{
    public abstract void OnLoad();

    public abstract void OnUnload();
}

public static class Log
{
    public static void Info(string message) => Console.WriteLine(message);
}

public readonly struct TickInfo;

public delegate void TickHandler(in TickInfo tick);

public static class Context
{
    public static class Tick
    {
        public static event TickHandler Post;

        // One host tick: the bound programs run on a world thread, then Post on this thread.
        public static void Run()
        {
            EcsPrograms.Run();
            Post?.Invoke(default);
        }
    }
}

public static class EcsPrograms
{
    private static readonly List<Action<ProgramContext>> Programs = new();
    private static readonly ProgramContext World = new();

    public static IDisposable Bind(string name, Action<ProgramContext> program)
    {
        Programs.Add(program);
        return new Binding(program);
    }

    internal static void Run()
    {
        Task.Run(() => Programs.ForEach(program => program(World))).Wait();
        (World.Read, World.Emitted) = (World.Emitted, new());
    }

    private sealed class Binding(Action<ProgramContext> program) : IDisposable
    {
        public void Dispose() => Programs.Remove(program);
    }
}

public sealed class ProgramContext
{
    internal List<(string Name, byte[] Data)> Read = new(), Emitted = new();

    // The payloads of the events of that name emitted in the tick before.
    public IEnumerable<byte[]> ReadEvents(string name) => Read.Where(e => e.Name == name).Select(e => e.Data);

    // Queues the event for the next tick.
    public bool EmitEvent(string name, byte[] data)
    {
        Emitted.Add((name, data));
        return true;
    }
}
