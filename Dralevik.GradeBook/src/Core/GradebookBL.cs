using Dralevik.GradeBook.Entity.GradeBook;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralevik.GradeBook.Core
{
    /// <summary>
    /// Local gradebook rules: the current marking period and the public/private column message.
    /// </summary>
    public class GradebookBL
    {
        /// <summary>
        /// The period that has started most recently as of today; null when none has started.
        /// </summary>
        public MarkingPeriod GetCurrentMarkingPeriod(List<MarkingPeriod> markingPeriods)
        {
            return markingPeriods.Where(x => x.StartDate.Date <= DateTime.Today).OrderByDescending(x => x.StartDate).FirstOrDefault();
        }

        /// <summary>
        /// Result of making a column public (columnStatus true) or private. The column keeps its
        /// count-in-average unless the school settings lock it, then the school default applies.
        /// </summary>
        public UpdateColumnProperty GetColumnSettingMessage(ColumnSpecification columnSpec, bool countInAverage, bool columnStatus)
        {
            bool counts = columnSpec.CountInAverageIsEnabled ? countInAverage : columnSpec.CountInAverage;
            string message = columnStatus
                ? (counts ? "This column will be shared on the PlusPortals and will count in the students' averages."
                          : "This column will be shared on the PlusPortals yet will not count in the students' averages.")
                : (counts ? "This column will not be shared on the PlusPortals but will count in the students' averages."
                          : "This column will not be shared on the PlusPortals and will not count in the students' averages.");
            return new UpdateColumnProperty { PublicAssignment = columnStatus, CountInAverage = counts, Message = message };
        }
    }
}
