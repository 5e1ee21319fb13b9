// Named by GameCenterMultiplayerCustomGUI's using; the server types live in the global namespace.
namespace GALDATIX.JALVIBEXServer
{
}
