// Stand-in for the game's Vector2s, a zone's grid coordinates.
public record struct Vector2s(int x, int y);
