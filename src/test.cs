using Godot;

public partial class Test : Node
{
    
}
