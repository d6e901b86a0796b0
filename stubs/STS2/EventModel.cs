// Stand-in for the game's model layer (assembly STS2), which can't be had here: only what the mod
// and its example use of it.
using System.Runtime.CompilerServices;
using Godot;

namespace MegaCrit.Sts2.Core.Models;

public record ModelId(string Entry);

public class EventModel
{
    public EventModel(ModelId id) => Id = id;

    public ModelId Id { get; }

    /// <summary>
    /// The game's own background: a packed Control named after the id. Never inlined, so that a
    /// Harmony prefix always runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual PackedScene CreateBackgroundScene()
    {
        var scene = new PackedScene();
        scene.Pack(new Control { Name = Id.Entry });
        return scene;
    }
}
