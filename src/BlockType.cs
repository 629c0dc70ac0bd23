/// <summary>
/// The tile names of a level. Each names the block that CBlockManager builds for that tile.
/// </summary>
public enum BlockType
{
    Floor,
    Wall,
    Spawn,
    Door,
    Frame,
    Blocked,
    FallingWall,
    Hole,
    Villager,
    EndDoor,
    DoorBlock,
    Direction,
    HoleDirection,
    HoleAux
}
