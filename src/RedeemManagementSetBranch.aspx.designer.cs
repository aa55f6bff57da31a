public partial class RedeemManagementSetBranch
{
    protected global::System.Web.UI.WebControls.GridView GvProductleve;
    protected global::System.Web.UI.WebControls.GridView GvBranch;
}
