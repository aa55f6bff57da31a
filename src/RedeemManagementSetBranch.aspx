<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RedeemManagementSetBranch.aspx.cs" Inherits="RedeemManagementSetBranch" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Redeem: shops</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:GridView ID="GvProductleve" runat="server" AutoGenerateColumns="False" OnRowDataBound="GvProductleve_RowDataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="ckID" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="ProductLevelID" HeaderText="ID" />
            <asp:BoundField DataField="ProductLevelName" HeaderText="สาขา" />
        </Columns>
    </asp:GridView>
    <asp:LinkButton ID="LinkBranchSelect" runat="server" OnClick="LinkBranchSelect_Click">เลือกทั้งหมด</asp:LinkButton>
    <asp:LinkButton ID="LinkBranchClear" runat="server" OnClick="LinkBranchClear_Click">ล้าง</asp:LinkButton>
    <asp:Button ID="bntOk" runat="server" Text="เพิ่ม" OnClick="bntOk_Click" />
    <asp:GridView ID="GvBranch" runat="server" AutoGenerateColumns="False">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="ckID" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="ShopID" HeaderText="ID" />
            <asp:BoundField DataField="ProductLevelName" HeaderText="สาขา" />
        </Columns>
    </asp:GridView>
    <asp:LinkButton ID="LinkButtonSelectPro" runat="server" OnClick="LinkButtonSelectPro_Click">เลือกทั้งหมด</asp:LinkButton>
    <asp:LinkButton ID="LinkButtonClearPro" runat="server" OnClick="LinkButtonClearPro_Click">ล้าง</asp:LinkButton>
    <asp:Button ID="bntDeleteShop" runat="server" Text="ลบ" OnClick="bntDeleteShop_Click" />
</form>
</body>
</html>
