<%@ Page Language="C#" %>
<%-- Stand-in for the back office's sign-in, which this project does not hold: it keeps the StaffID that it is
     given in the session, as the sign-in does, and opens the redeem page for the given KeyID. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["StaffID"] = int.Parse(Request.QueryString["StaffID"]);
        Response.Redirect("~/RedeemManagementSetBranch.aspx?KeyID=" + Server.UrlEncode(Request.QueryString["KeyID"]));
    }
</script>
