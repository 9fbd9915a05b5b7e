<%-- Stand-in for the site's sign-in: hands nginx's basic-auth user on as the page's User. --%>
<%@ Application Language="C#" %>
<script runat="server">
    void Application_AuthenticateRequest(object sender, EventArgs e)
    {
        Context.User = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(Request.ServerVariables["REMOTE_USER"]), null);
    }
</script>
