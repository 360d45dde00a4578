// The helmet and blood scripts open this namespace; nothing of the game lives in it.
namespace MilitaryMen
{
}
