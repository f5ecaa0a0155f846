/*
 * Holds one platform's capability flags, display grade thresholds, gift units, room-info labels
 * and gift catalogue. Gifts enter through PushGiftListItem, which rejects duplicates under the key
 * chosen in giftListPrimaryKey. Gifts are looked up by name, nickname or id; name and nickname
 * lookups trim both sides, while id lookups compare exactly. The constructor sets the key to Id
 * and platformId to Unknown, so the key should be set before any gifts are pushed, because items
 * already accepted are never checked again.
 */
using System;
using System.Collections.Generic;
using GalriVia;

namespace CalabashServiceModel.Platform
{
    /// <summary>
    /// 平台信息
    /// </summary>
    public class PlatformInfo
    {
        /// <summary>
        /// Single fields use 1-3, pairs use 11-13 and the triple uses 21. Under a pair or triple
        /// key, two gifts count as duplicates only when every listed field matches.
        /// </summary>
        public enum GiftListPrimaryKey
        {
            Id = 1, // id 为主键
            Name = 2, // name 为主键
            Nickname = 3, // nickname 为主键
            IdName = 11, // id和name 为主键
            IdNickname = 12, // id和nickname 为主键
            NameNickname = 13, // name和nickname 为主键
            IdNameNickname = 21, // id,name和nickname 为主键
        }

        public PlatformId platformId; // 平台id
        public string baseUrl; // 平台基础url
        public string reUrl; // 房间基础url
        public bool hasDanmu; // 有弹幕
        public bool hasGift; // 有礼物
        public bool hasJoinRoom; // 有进入房间信息
        public bool hasFollow; // 有关注
        public bool canSend; // 可发信息
        public bool canRecord; // 可录像
        public bool canGetRole; // 可获取角色
        public bool canGetDevice; // 可获取设备
        public bool canGetGiftList; // 可获取礼物列表
        public bool canGetAudienceTitle; // 可获取观众头衔
        public bool canGetGrade; // 可获取等级
        public int defaultShowGradeDanmu; // 默认展示弹幕的等级
        public int defaultShowGradeGift; // 默认展示礼物的等级
        public int defaultShowGradeJoinRoom; // 默认展示进房提示的等级
        public string freeGiftUnit; // 免费礼物单位
        public string payGiftUnit; // 付费礼物单位
        public string defaultFreeGiftUnit; // 默认免费礼物单位
        public string defaultPayGiftUnit; // 默认付费礼物单位
        public List<GiftListItem> giftList; // 礼物列表
        public GiftListPrimaryKey giftListPrimaryKey; // 礼物列表主键
        public string roomInfoPriceDesc; // 房间信息的价格描述
        public string roomInfoFollowDesc; // 房间信息的有关注描述
        public string roomInfoViewerDesc; // 房间的观众描述

        /// <summary>
        /// giftList is always null at this point, so the list is always created here. Callers see
        /// an empty list, not null, unless they reassign the field.
        /// </summary>
        public PlatformInfo()
        {
            if (giftList == null)
                giftList = new List<GiftListItem>();
            giftListPrimaryKey = GiftListPrimaryKey.Id;
            platformId = PlatformId.Unknown;
        }

        /// <summary>
        /// 推送添加一个礼物列表项
        /// </summary>
        /// <param name="item"></param>
        public bool PushGiftListItem(GiftListItem item)
        {
            // A null item or a null giftList returns false and changes nothing.
            if (this.giftList != null && item != null)
            {
                // Each case scans the whole list, so a push takes time linear in its size. The
                // comparison uses string ==, which is ordinal and case-sensitive and treats two
                // nulls as equal. For example, with key IdName, {id "5", name "Rose"} and then {id
                // "5", name "rose"} are both added.
                switch (this.giftListPrimaryKey)
                {
                    case GiftListPrimaryKey.IdNameNickname:
                    {
                        foreach (GiftListItem it in this.giftList)
                        {
                            if (it.id == item.id && it.name == item.name && it.nickname == item.nickname)
                                return false;
                        }
            
                        this.giftList.Add(item);
                        return true;
                    }

                    case GiftListPrimaryKey.IdName:
                        {
                            foreach (GiftListItem it in this.giftList)
                            {
                                if (it.id == item.id && it.name == item.name)
                                    return false;
                            }

                            this.giftList.Add(item);
                            return true;
                        }
                    case GiftListPrimaryKey.IdNickname:
                        {
                            foreach (GiftListItem it in this.giftList)
                            {
                                if (it.id == item.id && it.nickname == item.nickname)
                                    return false;
                            }

                            this.giftList.Add(item);
                            return true;
                        }
                    case GiftListPrimaryKey.NameNickname:
                        {
                            foreach (GiftListItem it in this.giftList)
                            {
                                if (it.name == item.name && it.nickname == item.nickname)
                                    return false;
                            }

                            this.giftList.Add(item);
                            return true;
                        }
                    // This is the default key. Pushing two items with id "5" returns true and then
                    // false, whatever their names are.
                    case GiftListPrimaryKey.Id:
                        {
                            foreach (GiftListItem it in this.giftList)
                            {
                                if (it.id == item.id)
                                    return false;
                            }

                            this.giftList.Add(item);
                            return true;
                        }
                    case GiftListPrimaryKey.Name:
                        {
                            foreach (GiftListItem it in this.giftList)
                            {
                                if (it.name == item.name)
                                    return false;
                            }

                            this.giftList.Add(item);
                            return true;
                        }
                    case GiftListPrimaryKey.Nickname:
                        {
                            foreach (GiftListItem it in this.giftList)
                            {
                                if (it.nickname == item.nickname)
                                    return false;
                            }

                            this.giftList.Add(item);
                            return true;
                        }
                }

                // Reached only when giftListPrimaryKey holds an integer outside the enum, such as
                // (GiftListPrimaryKey)4; nothing is added.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Trims both sides before comparing, so " Rose " matches "Rose", but case still matters.
        /// It returns at the first match found in insertion order.
        /// </summary>
        public bool HasGiftByName(string name)
        {
            if (this.giftList != null)
            {
                foreach (GiftListItem item in this.giftList)
                {
                    if (item.name.Trim() == name.Trim())
                        return true;
                }
            }

            return false;
        }

        public bool HasGiftByNickname(string nickname)
        {
            if (this.giftList != null)
            {
                foreach (GiftListItem item in this.giftList)
                {
                    if (item.nickname.Trim() == nickname.Trim())
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares without trimming, unlike the name and nickname lookups, so " 5" does not match
        /// "5".
        /// </summary>
        public bool HasGiftById(string id)
        {
            if (this.giftList != null)
            {
                foreach (GiftListItem item in this.giftList)
                {
                    if (item.id == id)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first gift in insertion order whose trimmed name equals the trimmed
        /// argument. It returns null when none matches or when giftList is null.
        /// </summary>
        public GiftListItem GetGiftByName(string name)
        {
            if (this.giftList != null)
            {
                foreach (GiftListItem item in this.giftList)
                {
                    if (item.name.Trim() == name.Trim())
                        return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Works like GetGiftByName, but on nickname: both sides are trimmed, the first match wins,
        /// and it returns null when nothing matches.
        /// </summary>
        public GiftListItem GetGiftByNickname(string nickname)
        {
            if (this.giftList != null)
            {
                foreach (GiftListItem item in this.giftList)
                {
                    if (item.nickname.Trim() == nickname.Trim())
                        return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses an exact, untrimmed id comparison and returns the first match or null.
        /// </summary>
        public GiftListItem GetGiftById(string id)
        {
            if (this.giftList != null)
            {
                foreach (GiftListItem item in this.giftList)
                {
                    if (item.id == id)
                        return item;
                }
            }

            return null;
        }
    }
}
