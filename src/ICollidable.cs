/// <summary>
/// Marks the blocks that stand in the way: walls and spawn points.
/// </summary>
public interface ICollidable
{
}
