// Stand-in for PathFinder2D: only named in using lines; nothing is taken from it.
namespace PathFinder2D.Core { }
