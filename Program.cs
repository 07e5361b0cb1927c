using Kiln;
using WorldProgramsSample;

// Does the host's part: load the mod, run three ticks, unload it.
var mod = new WorldProgramsMod();
mod.OnLoad();
for (var i = 0; i < 3; i++)
    Context.Tick.Run();
mod.OnUnload();
