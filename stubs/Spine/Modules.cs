// Stand-in for the Spine runtime (Spine.Unity.Modules): the game only imports this namespace, so
// it holds one empty placeholder type for the using directive to resolve.
namespace Spine.Unity.Modules
{
    public static class ModulesPlaceholder
    {
    }
}
