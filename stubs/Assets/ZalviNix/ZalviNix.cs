// Stand-in for the Nordarex.ZalviNix namespace: only named in a using line; nothing is taken from it.
namespace Nordarex.ZalviNix { }
