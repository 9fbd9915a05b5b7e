/*
 * An administration page shows three tabbed lists: projects filtered by status, proposals filtered
 * by status and the signed-in user's name, and company projects filtered by status. The first
 * request binds all three grids and selects the first tab, and each dropdown change rebinds only
 * its own grid. Row binding sets each project's lock button to a command that depends on the
 * project's status. Row commands then rewrite that status, save it and rebind the project grid. A
 * tab click switches the view and loads two message tables for the current administrator into
 * public properties.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using QuasaLia.WAModel.Projects;
using System.Data;
using QuasaLia.WADAL.Users;
using QuasaLia.WADAL.Projects;
using QuasaLia.WAModel.Users;
using QuasaLia.WAModel.Common;
using QuasaLia.WAModel.Commons;
using QuasaLia.WAModel.Management;

public partial class ProjectApplication_ProjectApplicationList : System.Web.UI.Page
{
    QuasaLia.WADAL.Projects.Project projectDAL = new QuasaLia.WADAL.Projects.Project();
    QuasaLia.WADAL.Projects.ProjectProposal proposalDAL = new QuasaLia.WADAL.Projects.ProjectProposal();
    QuasaLia.WADAL.Projects.ProjectCreationCode pccDAL = new QuasaLia.WADAL.Projects.ProjectCreationCode();
    QuasaLia.WADAL.Users.Message _dalMessage = new QuasaLia.WADAL.Users.Message();
    QuasaLia.WADAL.Management.Administrators adminDAL = new QuasaLia.WADAL.Management.Administrators();
    QuasaLia.WADAL.Users.User _dalUser = new QuasaLia.WADAL.Users.User();
    QuasaLia.WADAL.Projects.ProjectBack backDAL = new QuasaLia.WADAL.Projects.ProjectBack();
    QuasaLia.WADAL.Common.CompanyProject cpDAL = new QuasaLia.WADAL.Common.CompanyProject();

    /// <summary>
    /// Stays null until BindControls runs, and only a tab click calls BindControls.
    /// </summary>
    public DataTable ProposalMessageList { get; private set; }

    public DataTable ProjectMessageList { get; private set; }

    protected void Page_Load(object sender, EventArgs e)
    {
        // After the first request, grids are rebound only by the handlers that change a filter or
        // a project status.
        if (!IsPostBack)
        {
            BindAuditingProject();
            BindProposalList();
            BindCompanyProject();
            MultiView1.ActiveViewIndex = 0;
            this.menuTabs.Items[0].Selected = true;
        }
    }

    private void BindCompanyProject()
    {
        // Single quotes in the selected value are doubled so the value stays inside the SQL string
        // literal, so a value O'Neil becomes 'O''Neil'.
        gvCompanyProjectList.DataSource = cpDAL.GetList("cp.Status='" + ddlCompanyProjectStatus.SelectedValue.Replace("'", "''") + "'");
        gvCompanyProjectList.DataBind();
    }

    public void BindControls()
    {
        // The administrator record is found by login name, and its ID selects both message lists.
        int userID = adminDAL.GetModel(HttpContext.Current.User.Identity.Name).ID;
        ProposalMessageList = _dalMessage.GetBackProposalMessageList(userID);
        ProjectMessageList = _dalMessage.GetBackProjectMessageList(userID);
    }

    protected void menuTabs_MenuItemClick(object sender, MenuEventArgs e)
    {
        // Menu item values are view indexes stored as strings, so int.Parse throws on a
        // non-numeric value.
        MultiView1.ActiveViewIndex = int.Parse(menuTabs.SelectedItem.Value);
        BindControls();
    }

    protected void gvAuditingProjectList_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Each data row loads its project separately, using the data key at the row's index.
            QuasaLia.WAModel.Projects.Project project = projectDAL.GetModel(int.Parse(gvAuditingProjectList.DataKeys[e.Row.RowIndex].Value.ToString()));
            var lbtnLock = e.Row.FindControl("lbtnLock") as LinkButton;
            // Statuses are compared as enum names. A forbidden project gets REACTIVE, a
            // fundraising one gets LOCK, and any other status disables the button with an empty
            // command, which RowCommand does not handle.
            if (project.Status == ProjectStatus.FORBIDDEN.ToString())
            {
                lbtnLock.CommandName = "REACTIVE";
                lbtnLock.Text = "解冻(解锁)";
            }
            else if (project.Status == ProjectStatus.FUNDRAISING.ToString())
            {
                lbtnLock.Text = "冻结(锁定)";
                lbtnLock.CommandName = "LOCK";
            }
            else
            {
                lbtnLock.CommandName = "";
                lbtnLock.Enabled = false;
            }
        }
    }

    protected void gvAuditingProjectList_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "LOCK")
        {
            // The command argument carries the project ID as text.
            int projectID = int.Parse(e.CommandArgument.ToString());
            QuasaLia.WAModel.Projects.Project project = projectDAL.GetModel(projectID);
            project.Status = ProjectStatus.FORBIDDEN.ToString();
            projectDAL.Update(project);
            BindAuditingProject();
        }
        else if (e.CommandName == "REACTIVE")
        {
            int projectID = int.Parse(e.CommandArgument.ToString());
            QuasaLia.WAModel.Projects.Project project = projectDAL.GetModel(projectID);
            // With a goal of 1000 and a due date already passed, a backed total of 1200 gives
            // SUCCESSFUL and 800 gives FAILED. A due date still ahead gives FUNDRAISING whatever
            // the amount.
            if (project.DueDate >= DateTime.Now)
            {
                project.Status = ProjectStatus.FUNDRAISING.ToString();
            }
            else if (project.Goal <= projectDAL.GetProjectViewModelByProjectID(projectID)[0].TotalBackAmount && project.Goal != null)
            {
                project.Status = ProjectStatus.SUCCESSFUL.ToString();
            }
            else
            {
                project.Status = ProjectStatus.FAILED.ToString();
            }
            projectDAL.Update(project);
            BindAuditingProject();
        }
        else if (e.CommandName == "CANCEL")
        {
            // Status is recomputed with the same date and goal rules as REACTIVE.
            int projectID = int.Parse(e.CommandArgument.ToString());
            QuasaLia.WAModel.Projects.Project project = projectDAL.GetModel(projectID);
            if (project.DueDate >= DateTime.Now)
            {
                project.Status = ProjectStatus.FUNDRAISING.ToString();
            }
            else if (project.Goal <= projectDAL.GetProjectViewModelByProjectID(projectID)[0].TotalBackAmount && project.Goal != null)
            {
                project.Status = ProjectStatus.SUCCESSFUL.ToString();
            }
            else
            {
                project.Status = ProjectStatus.FAILED.ToString();
            }
            projectDAL.Update(project);
            BindAuditingProject();
        }
    }

    private void BindAuditingProject()
    {
        // The selected status is passed unchanged as the filter.
        gvAuditingProjectList.DataSource = projectDAL.GetAuditingProjectListByProjectStatus(ddlProjectStatus.SelectedValue);
        gvAuditingProjectList.DataBind();
    }

    protected void ddlProjectStatus_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindAuditingProject();
    }

    protected void gvProposalList_RowCommand(object sender, GridViewCommandEventArgs e)
    {
    }

    private void BindProposalList()
    {
        // Proposals are narrowed by the selected status and by the signed-in user's login name.
        gvProposalList.DataSource = proposalDAL.GetProposalListByStatus(ddlProposal.SelectedValue, HttpContext.Current.User.Identity.Name);
        gvProposalList.DataBind();
    }

    protected void ddlProposal_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindProposalList();
    }

    protected void ddlCompanyProjectStatus_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindCompanyProject();
    }
}
