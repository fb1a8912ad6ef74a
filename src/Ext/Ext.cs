// UIDeck and UICardBase import this namespace; nothing of it is used by the game's code.
namespace Ext
{
}
