/*
 * Holds the list of face entries; the list is null until assigned.
 */
using System.Collections.Generic;

namespace CalabashServiceModel.Face
{
    /// <summary>
    /// 表情信息
    /// </summary>
    public class FaceInfo
    {
        public List<FaceItem> faceItemList;
    }
}
