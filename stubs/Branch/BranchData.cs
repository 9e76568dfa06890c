// Stand-in for Branch's BranchData settings object (Branch SDK, not available here).
public class BranchData
{
    private static readonly BranchData instance = new BranchData();

    public string branchUri = "";

    public static BranchData Instance
    {
        get { return instance; }
    }
}
