namespace Dralevik.GradeBook.Entity.Common
{
    /// <summary>
    /// Kind of demographics service asked of DemographicsFactory.
    /// </summary>
    public enum DemographicsTypeEnum
    {
        Demographic
    }
}
