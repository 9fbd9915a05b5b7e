<%@ Page Language="C#" CodeFile="ProjectApplicationList.aspx.cs" Inherits="ProjectApplication_ProjectApplicationList" %>
<html>
<head runat="server"></head>
<body>
<form runat="server">
  <asp:Menu ID="menuTabs" runat="server" OnMenuItemClick="menuTabs_MenuItemClick">
    <Items>
      <asp:MenuItem Text="项目" Value="0" />
      <asp:MenuItem Text="提案" Value="1" />
      <asp:MenuItem Text="公司项目" Value="2" />
    </Items>
  </asp:Menu>
  <asp:MultiView ID="MultiView1" runat="server">
    <asp:View runat="server">
      <asp:DropDownList ID="ddlProjectStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProjectStatus_SelectedIndexChanged">
        <asp:ListItem Text="筹资中" Value="FUNDRAISING" />
        <asp:ListItem Text="已冻结" Value="FORBIDDEN" />
        <asp:ListItem Text="成功" Value="SUCCESSFUL" />
        <asp:ListItem Text="失败" Value="FAILED" />
      </asp:DropDownList>
      <asp:GridView ID="gvAuditingProjectList" runat="server" DataKeyNames="ID" OnRowDataBound="gvAuditingProjectList_RowDataBound" OnRowCommand="gvAuditingProjectList_RowCommand">
        <Columns>
          <asp:TemplateField>
            <ItemTemplate>
              <asp:LinkButton ID="lbtnLock" runat="server" CommandArgument='<%# Eval("ID") %>' />
              <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="CANCEL" CommandArgument='<%# Eval("ID") %>' Text="撤销" />
            </ItemTemplate>
          </asp:TemplateField>
        </Columns>
      </asp:GridView>
      <% if (ProjectMessageList != null) foreach (System.Data.DataRow row in ProjectMessageList.Rows) { %><p><%: row["Content"] %></p><% } %>
    </asp:View>
    <asp:View runat="server">
      <asp:DropDownList ID="ddlProposal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProposal_SelectedIndexChanged">
        <asp:ListItem Text="审核中" Value="AUDITING" />
        <asp:ListItem Text="已通过" Value="PASSED" />
        <asp:ListItem Text="已拒绝" Value="REJECTED" />
      </asp:DropDownList>
      <asp:GridView ID="gvProposalList" runat="server" OnRowCommand="gvProposalList_RowCommand" />
      <% if (ProposalMessageList != null) foreach (System.Data.DataRow row in ProposalMessageList.Rows) { %><p><%: row["Content"] %></p><% } %>
    </asp:View>
    <asp:View runat="server">
      <asp:DropDownList ID="ddlCompanyProjectStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompanyProjectStatus_SelectedIndexChanged">
        <asp:ListItem Text="审核中" Value="AUDITING" />
        <asp:ListItem Text="已通过" Value="PASSED" />
        <asp:ListItem Text="已拒绝" Value="REJECTED" />
      </asp:DropDownList>
      <asp:GridView ID="gvCompanyProjectList" runat="server" />
    </asp:View>
  </asp:MultiView>
</form>
</body>
</html>
