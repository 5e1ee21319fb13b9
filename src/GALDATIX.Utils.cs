// Named by a using; nothing in it is used.
namespace GALDATIX.Utils
{
}
