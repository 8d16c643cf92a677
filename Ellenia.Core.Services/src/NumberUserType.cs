using System;
using System.Data.Common;
using Ellenia.Core.Services.Model;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace Ellenia.Core.Services
{
    /// <summary>
    /// NHibernate type of a document Number: one string column holding its RawNumber
    /// ("yyyy/MM/sssssss/prefix" or "free/prefix"), so that Eq, Like with '%' patterns and Max work
    /// on the stored text. Mappings name it "Ellenia.Core.Services.NumberUserType,
    /// Ellenia.Core.Services".
    /// </summary>
    [Serializable]
    public class NumberUserType : IUserType
    {
        private static readonly SqlType[] Types = { new StringSqlType(100) };

        public SqlType[] SqlTypes
        {
            get { return Types; }
        }

        public Type ReturnedType
        {
            get { return typeof(Number); }
        }

        /// <summary>
        /// RawNumber can be set, so a Number may change after it was loaded.
        /// </summary>
        public bool IsMutable
        {
            get { return true; }
        }

        bool IUserType.Equals(object x, object y)
        {
            return string.Equals(Raw(x), Raw(y), StringComparison.Ordinal) && (x == null) == (y == null);
        }

        public int GetHashCode(object x)
        {
            return (Raw(x) ?? string.Empty).GetHashCode();
        }

        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            var raw = (string)NHibernateUtil.String.NullSafeGet(rs, names[0], session);
            return raw == null ? null : new Number { RawNumber = raw };
        }

        /// <summary>
        /// Also takes plain text, which criteria built from filters pass for a number property (a
        /// pattern such as "2024/%").
        /// </summary>
        public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
        {
            NHibernateUtil.String.NullSafeSet(cmd, Raw(value), index, session);
        }

        public object DeepCopy(object value)
        {
            return FromRaw(Raw(value), value == null);
        }

        public object Replace(object original, object target, object owner)
        {
            return DeepCopy(original);
        }

        public object Assemble(object cached, object owner)
        {
            return FromRaw(cached as string, cached == null);
        }

        public object Disassemble(object value)
        {
            return Raw(value);
        }

        private static string Raw(object value)
        {
            var number = value as Number;
            return number != null ? number.RawNumber : value as string;
        }

        /// <summary>
        /// Number's RawNumber setter cannot take null, so a number without a raw form is copied as
        /// a new empty Number.
        /// </summary>
        private static Number FromRaw(string raw, bool isNull)
        {
            if (isNull)
                return null;
            return raw == null ? new Number() : new Number { RawNumber = raw };
        }
    }
}
