/*
 * Holds one viewer's identity for the danmu items and for send info: id, display name, role, an
 * optional guid and a title list. The constructor strips carriage returns and line feeds from id
 * and name so they cannot break single-line output. When either argument is null or empty, that
 * field is left null. Role text comes from a switch that maps each declared role member to a fixed
 * string through Encrypt.TEXT.
 */
using System;
using System.Collections.Generic;
using GalriVia;

namespace CalabashServiceModel.Danmu
{
    /// <summary>
    /// 观众信息
    /// </summary>
    public class Audience
    {
        public string id;
        /// <summary>
        /// 观众昵称
        /// </summary>
        public string name;
        public string calabashGuid;
        public List<DanmuTitle> titles;
        /// <summary>
        /// 观众角色
        /// </summary>
        public AudienceRole role;

        /// <summary>
        /// 观众枚举定义
        /// </summary>
        public enum AudienceRole
        {
            /// <summary>
            /// 主播
            /// </summary>
            主播,
            /// <summary>
            /// 观众
            /// </summary>
            观众,
            /// <summary>
            /// 场管
            /// </summary>
            房管,
            /// <summary>
            /// 超管
            /// </summary>
            超管,
            /// <summary>
            /// 特殊人员
            /// </summary>
            特殊,
            /// <summary>
            /// 其他
            /// </summary>
            其他,
            /// <summary>
            /// 小葫芦（平台方）
            /// </summary>
            小葫芦
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public Audience(string id, string name, AudienceRole role, string calabashGuid = "")
        {
            // A null or empty name is skipped, so the field stays null; SendInfo relies on this
            // when it builds a placeholder sender from nulls.
            if (!string.IsNullOrEmpty(name))
            {
                this.name = name.Replace(Encrypt.TEXT("\r"), "").Replace(Encrypt.TEXT("\n"), "");
            }
            if (!string.IsNullOrEmpty(id))
            {
                this.id = id.Replace(Encrypt.TEXT("\r"), "").Replace(Encrypt.TEXT("\n"), "");
            }
            this.role = role;
            this.calabashGuid = calabashGuid;
            // Titles always start as an empty list, never null, so code can add to it at once.
            this.titles = new List<DanmuTitle>();
        }

        public string GetAudienceRoleName()
        {
            return GetAudienceRoleName(this.role);
        }

        /// <summary>
        /// Any value outside the seven declared members, such as an integer cast to the enum, falls
        /// through to the unknown text.
        /// </summary>
        public static string GetAudienceRoleName(AudienceRole role)
        {
            switch (role)
            {
                case AudienceRole.主播:
                    return Encrypt.TEXT("主播");
                case AudienceRole.观众:
                    return Encrypt.TEXT("观众");
                case AudienceRole.房管:
                    return Encrypt.TEXT("房管");
                case AudienceRole.超管:
                    return Encrypt.TEXT("超管");
                case AudienceRole.特殊:
                    return Encrypt.TEXT("特殊");
                case AudienceRole.其他:
                    return Encrypt.TEXT("其他");
                case AudienceRole.小葫芦:
                    return Encrypt.TEXT("小葫芦");
            }
            return Encrypt.TEXT("未知");
        }

        public string GetClientDeviceName()
        {
            return GetAudienceRoleName(this.role);
        }
    }
}
