// Stand-in for the FluentCommandLineParser (Fclp) package, which no registry here serves: the
// members Ellenia.Core.Diagnostic calls, parsing "-x value", "--long value", "/x value" and "--long=value" into the
// properties named by the setup expressions.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Fclp
{
    public interface ICommandLineOptionFluent<T>
    {
        ICommandLineOptionFluent<T> As(char shortOption, string longOption);
    }

    public interface ICommandLineParserResult
    {
        bool HasErrors { get; }
    }

    public class FluentCommandLineParser<TBuildType> where TBuildType : new()
    {
        private readonly List<Option> _options = new List<Option>();

        public TBuildType Object { get; } = new TBuildType();

        public ICommandLineOptionFluent<TProperty> Setup<TProperty>(Expression<Func<TBuildType, TProperty>> property)
        {
            var option = new Option<TProperty>((PropertyInfo)((MemberExpression)property.Body).Member);
            _options.Add(option);
            return option;
        }

        public ICommandLineParserResult Parse(string[] args)
        {
            var result = new ParserResult();
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i], value = null;
                if (name.StartsWith("--"))
                    name = name.Substring(2);
                else if (name.StartsWith("-") || name.StartsWith("/"))
                    name = name.Substring(1);
                else
                    continue;
                int separator = name.IndexOfAny(new[] { '=', ':' });
                if (separator > 0)
                {
                    value = name.Substring(separator + 1);
                    name = name.Substring(0, separator);
                }
                else if (i + 1 < args.Length)
                {
                    // Every option takes the following argument as its value, even another option,
                    // so a bool flag given alone swallows the next argument rather than becoming
                    // true as in Fclp.
                    value = args[++i];
                }
                var option = _options.Find(o => o.Matches(name));
                if (option == null || value == null)
                {
                    result.HasErrors = true;
                    continue;
                }
                // A value that fails to convert throws out of Parse here; Fclp records it as an
                // error in the result instead.
                option.Property.SetValue(Object, option.Convert(value));
            }
            return result;
        }

        private abstract class Option
        {
            public PropertyInfo Property;
            public char ShortName;
            public string LongName;

            public bool Matches(string name)
            {
                return name == ShortName.ToString() || name == LongName;
            }

            public object Convert(string value)
            {
                var type = Property.PropertyType;
                if (type.IsEnum)
                    return Enum.Parse(type, value, true);
                return System.Convert.ChangeType(value, type);
            }
        }

        private class Option<T> : Option, ICommandLineOptionFluent<T>
        {
            public Option(PropertyInfo property)
            {
                Property = property;
            }

            public ICommandLineOptionFluent<T> As(char shortOption, string longOption)
            {
                ShortName = shortOption;
                LongName = longOption;
                return this;
            }
        }

        private class ParserResult : ICommandLineParserResult
        {
            public bool HasErrors { get; set; }
        }
    }
}
