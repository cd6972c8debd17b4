// Stand-in for the A* Pathfinding Project: only named in using lines; nothing is taken from it.
namespace Pathfinding { }
