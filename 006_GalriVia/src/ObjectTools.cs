using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace GalriVia
{
    /// <summary>
    /// 获取复杂对象中的内容
    /// </summary>
    public class ObjectTools
    {
        /// <summary>
        /// 获取泛型类型下的属性名称和对应拥有的值
        /// </summary>
        /// <param name="obj">泛型参数，即某个类的实例化对象</param>
        /// <returns>属性集合和对应值</returns>
        public static Dictionary<string, object> ChildrenProperties<T>(T obj)
        {
            Dictionary<string, object> dictProper = new Dictionary<string, object>();
            foreach (PropertyInfo info in obj.GetType().GetProperties())
            {
                // A property name can repeat when a derived class hides one with new; only the
                // first one found is kept.
                if (!dictProper.ContainsKey(info.Name))
                {
                    // Indexed properties throw here, because no index arguments are passed.
                    dictProper.Add(info.Name, info.GetValue(obj, null));
                }
            }

            return dictProper;
        }

        /// <summary>
        /// 获取一个对象中中所有的成员变量
        /// </summary>
        /// <param name="obj">对应类的实例化对象.</param>
        /// <returns>A set of member variable name</returns>
        public static ISet<string> ChildrenMembers<T>(T obj)
        {
            ISet<string> pkMembersSet = new HashSet<string>();
            foreach (FieldInfo info in obj.GetType().GetFields())
            {
                pkMembersSet.Add(info.Name);
            }

            return pkMembersSet;
        }

        /// <summary>
        /// Members the name.
        /// </summary>
        /// <returns>The name.</returns>
        /// <param name="expression">Expression.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static string MemberName<T>(Expression<System.Func<T>> expression)
        {
            var memberExpression = (MemberExpression)expression.Body;
            return memberExpression.Member.Name;
        }
    }
}
