/*
 * Property-only models that the data-access layer fills from query rows, plus a project status
 * enum.
 */
using System;

namespace QuasaLia.WAModel.Projects
{
    public class Project
    {
        public int ID { get; set; }
        public string Status { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>
        /// Nullable, because the reader sets it to null when the stored Goal is missing or not a
        /// decimal.
        /// </summary>
        public decimal? Goal { get; set; }
    }

    public class ProjectViewModel
    {
        public decimal TotalBackAmount { get; set; }
    }
}

namespace QuasaLia.WAModel.Management
{
    public class Administrators
    {
        public int ID { get; set; }
    }
}

namespace QuasaLia.WAModel.Commons
{
    public enum ProjectStatus { FUNDRAISING, FORBIDDEN, SUCCESSFUL, FAILED }
}

namespace QuasaLia.WAModel.Common
{
    public class CompanyProject { }
}

namespace QuasaLia.WAModel.Users
{
    public class User { }
}
