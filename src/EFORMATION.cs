/// <summary>
/// Formation kinds. A recognised gesture's library ID is cast straight to this enum, so the values
/// are the IDs of Resources/GesturesLibrary.
/// </summary>
public enum EFORMATION
{
    NORMAL = 0,
    SCATTER = 1,
    RIBBON = 2,
    SQUARE = 3,
    WEDGE = 4,
    V = 5,
    CIRCLE = 6,
    ARC = 7,
    ARC2 = 8,
    GRID = 9,
    LEAPFROG = 10,
    DIAMOND = 11,
    TRIANGLE = 12,
    GESTURE = 13,
}
