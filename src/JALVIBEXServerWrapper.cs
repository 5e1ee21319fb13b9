// Named by TestServerGameManager's using; the server types live in the global namespace.
namespace JALVIBEXServerWrapper
{
}
