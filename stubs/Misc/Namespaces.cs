// Stands in for the namespaces of Mesh Baker (DigitalOpus.MB.Core) and Devdog (Devdog.General.UI): imported by the scripts, nothing in them used.
namespace DigitalOpus.MB.Core { internal class Unused { } }
namespace Devdog.General.UI { internal class Unused { } }
