/*
 * Shapes a health questionnaire as a tree of plain data: a response holds questionnaires, each
 * tied to one user by type, guid and name, and each questionnaire holds sections that hold
 * questions. Sections and questions share Id, Title, Description, SequenceNumber and the visible
 * and deleted flags through HqBaseModel. A question adds whether it was selected.
 */
namespace Dralevik.GradeBook.Entity.Account
{
    using System.Collections.Generic;

    public class HealthQuesResponse
    {
        public string Heading { get; set; }
        public string Guidelines { get; set; }
        public List<HqQuestionnaireModel> Questionnaire { get; set; }
        public string PositiveAnswerInstructions { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class HqQuestionnaireModel
    {
        public string UserType { get; set; }
        public string UserGuid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public List<HqSectionModel> Sections { get; set; }
    }

    public class HqSectionModel: HqBaseModel
    {
        public List<HqQuestionModel> Questions { get; set; }
    }

    public class HqQuestionModel:HqBaseModel
    {
        public bool IsSelected { get; set; }
        /// <summary>
        /// Id of the section the question sits in, to be matched against a section's inherited Id.
        /// </summary>
        public int HqSectionId { get; set; }
    }

    public class HqBaseModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int SequenceNumber { get; set; }
        public bool IsVisible { get; set; }
        public bool IsDeleted { get; set; }
    }
}
