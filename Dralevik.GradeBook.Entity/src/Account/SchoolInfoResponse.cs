namespace Dralevik.GradeBook.Entity.Account
{
    /// <summary>
    /// School Info
    /// </summary>
    public class SchoolInfoResponse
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
        /// The license key returned with the school.
        /// </summary>
        public string LicenseKey { get; set; }
        /// <summary>
        /// Set when the lookup fails.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
