namespace Dralevik.GradeBook.Entity.Account
{
    using System.Collections.Generic;

    /// <summary>
    /// School Detail Response
    /// </summary>
    public class SchoolDetailResponse
    {
        /// <summary>
        /// School Id
        /// </summary>
        public int SchoolId { get; set; }
        /// <summary>
        /// Year Id
        /// </summary>
        public int YearId { get; set; }
        /// <summary>
        /// Year Name
        /// </summary>
        public string YearName { get; set; }
        /// <summary>
        /// School Name
        /// </summary>
        public string School { get; set; }
        /// <summary>
        /// School Code
        /// </summary>
        public string SchoolCode { get; set; }

        /// <summary>
        /// School Info On Login
        /// </summary>
        public List<SchoolInfoOnLoginModel> SchoolInfoOnLogin { get; set;}

        /// <summary>
        /// Error Message
        /// </summary>
        public string ErrorMessage { get; set; }
        
    }

    /// <summary>
    /// SchoolInfoOnLoginModel
    /// </summary>
    public class SchoolInfoOnLoginModel
    {
        /// <summary>
        /// School Code
        /// </summary>
        public string SchoolCode { get; set; }
        /// <summary>
        /// School Name
        /// </summary>
        public string SchoolName { get; set; }
        /// <summary>
        /// School Link URL
        /// </summary>
        public string SchoolLink { get; set; }
        /// <summary>
        /// Installation Name
        /// </summary>
        public string InstallationName { get; set; }

        /// <summary>
        /// Is Authenticated
        /// </summary>
        public bool IsAuthenticated { get; set; }
        /// <summary>
        /// LicenseKey
        /// </summary>
        public string LicenseKey { get; set; }
    }
}
