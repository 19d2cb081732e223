// Stand-in for the studio's ads, billing and analytics SDK: the SIS.iOS namespace, which the game
// imports (MakeUpView) and uses nothing from.
namespace SIS.iOS
{
    public class Placeholder
    {
    }
}
