/*
 * Holds the list of grade entries, which stays null until assigned.
 */
using System.Collections.Generic;

namespace CalabashServiceModel.Grade
{
    /// <summary>
    /// 等级信息
    /// </summary>
    public class GradeInfo
    {
        public List<GradeItem> gradeItemList;
    }
}
