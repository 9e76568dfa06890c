// Stand-in for RSG's PromiseState (RSG C-Sharp-Promise library, not available here).
namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }
}
