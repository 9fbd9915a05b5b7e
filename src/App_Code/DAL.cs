/*
 * Data-access classes turn calls into SQLite queries through DbHelper.Query, which binds
 * positional arguments and returns a filled DataTable. Some methods hand that table back as is,
 * while others read its first row into a model object from the WAModel namespaces.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;
using ProjectModel = QuasaLia.WAModel.Projects.Project;
using QuasaLia.WAModel.Projects;

namespace QuasaLia.WADAL
{
    public static class DbHelper
    {
        // Runs sql on the site's database with args bound to @p0, @p1, ...
        public static DataTable Query(string sql, params object[] args)
        {
            var adapter = new SqliteDataAdapter(sql, ConfigurationManager.ConnectionStrings["Site"].ConnectionString);
            for (int i = 0; i < args.Length; i++)
                adapter.SelectCommand.Parameters.AddWithValue("@p" + i, args[i]);
            var table = new DataTable();
            adapter.Fill(table);
            return table;
        }
    }
}

namespace QuasaLia.WADAL.Projects
{
    public class Project
    {
        public ProjectModel GetModel(int id)
        {
            // If no project has this id, Rows is empty and Rows[0] throws instead of returning
            // null.
            DataRow row = DbHelper.Query("SELECT Status, DueDate, Goal FROM Project WHERE ID=@p0", id).Rows[0];
            // The as-cast gives null for DBNull and for any Goal not stored as a boxed decimal.
            return new ProjectModel { ID = id, Status = (string)row["Status"], DueDate = (DateTime)row["DueDate"], Goal = row["Goal"] as decimal? };
        }

        public void Update(ProjectModel model)
        {
            // The argument order must match the placeholders, so ID comes last, as @p3.
            DbHelper.Query("UPDATE Project SET Status=@p0, DueDate=@p1, Goal=@p2 WHERE ID=@p3", model.Status, model.DueDate, model.Goal, model.ID);
        }

        public List<ProjectViewModel> GetProjectViewModelByProjectID(int id)
        {
            // SQLite's TOTAL returns 0.0 rather than NULL when there are no rows, so a project
            // with no backing converts to 0.
            object total = DbHelper.Query("SELECT TOTAL(Amount) FROM ProjectBack WHERE ProjectID=@p0", id).Rows[0][0];
            return new List<ProjectViewModel> { new ProjectViewModel { TotalBackAmount = Convert.ToDecimal(total) } };
        }

        public DataTable GetAuditingProjectListByProjectStatus(string status)
        {
            return DbHelper.Query("SELECT * FROM Project WHERE Status=@p0", status);
        }
    }

    public class ProjectProposal
    {
        public DataTable GetProposalListByStatus(string status, string userName)
        {
            // The join keeps only proposals whose administrator's LoginName equals userName.
            return DbHelper.Query("SELECT p.* FROM ProjectProposal p JOIN Administrators a ON a.ID=p.AdminID WHERE p.Status=@p0 AND a.LoginName=@p1", status, userName);
        }
    }

    public class ProjectCreationCode { }

    public class ProjectBack { }
}

namespace QuasaLia.WADAL.Users
{
    public class Message
    {
        public DataTable GetBackProposalMessageList(int userID)
        {
            // The userID is matched against AdminID, not a user column.
            return DbHelper.Query("SELECT Content FROM Message WHERE Kind='PROPOSAL' AND AdminID=@p0", userID);
        }

        public DataTable GetBackProjectMessageList(int userID)
        {
            return DbHelper.Query("SELECT Content FROM Message WHERE Kind='PROJECT' AND AdminID=@p0", userID);
        }
    }

    public class User { }
}

namespace QuasaLia.WADAL.Management
{
    public class Administrators
    {
        public QuasaLia.WAModel.Management.Administrators GetModel(string loginName)
        {
            // An unknown loginName leaves the table empty, and Rows[0] below then throws.
            DataTable table = DbHelper.Query("SELECT ID FROM Administrators WHERE LoginName=@p0", loginName);
            return new QuasaLia.WAModel.Management.Administrators { ID = Convert.ToInt32(table.Rows[0][0]) };
        }
    }
}

namespace QuasaLia.WADAL.Common
{
    public class CompanyProject
    {
        public DataTable GetList(string strWhere)
        {
            return DbHelper.Query("SELECT * FROM CompanyProject cp WHERE " + strWhere);
        }
    }
}
