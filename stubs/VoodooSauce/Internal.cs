// Stands in for VoodooSauce's GDPR helper and cross-promo models.
namespace Voodoo.Sauce.Internal.GDPR
{
    public static class VoodooGDPR
    {
        public static bool IsGdprApplicable() { return true; }
    }
}

namespace Voodoo.Sauce.Internal.CrossPromo.Models
{
    public class AssetModel { public GameModel game; }

    public class GameModel { public string name; }
}
