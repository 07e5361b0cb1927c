using System;
using System.Threading;
using Kiln;

namespace WorldProgramsSample;

// Pin one per-tick ECS program and prove its actions are observable: it
// emits a TestEvent1 from the WORLD thread and reads it back from a later
// tick of the same program. The main thread watches the receive count and
// prints "world program event echoed" once, i.e. a program's event is
// readable from any tick program.
public sealed class WorldProgramsMod : Mod
{
    private IDisposable _program;
    private int _sent;
    private int _seen;
    private bool _reported;

    public override void OnLoad()
    {
        _program = EcsPrograms.Bind("echo", context =>
        {
            // This runs on the world thread while Report reads _seen on the main thread.
            foreach (var data in context.ReadEvents("TestEvent1"))
            {
                if (BitConverter.ToInt32(data) == 42)
                    Interlocked.Increment(ref _seen);
            }
            // Reading comes before emitting, so the event sent here is only counted on a later
            // tick; _sent is set only when EmitEvent returns true, so a refused emit is retried
            // next tick.
            if (_sent == 0 && context.EmitEvent("TestEvent1", BitConverter.GetBytes(42)))
                _sent = 1;
        });

        Context.Tick.Post += Report;
    }

    private void Report(in TickInfo tick)
    {
        // _reported makes the message print once.
        if (!_reported && Volatile.Read(in _seen) > 0)
        {
            _reported = true;
            Log.Info("world program event echoed");
        }
    }

    public override void OnUnload()
    {
        _program?.Dispose();
        Context.Tick.Post -= Report;
    }
}
