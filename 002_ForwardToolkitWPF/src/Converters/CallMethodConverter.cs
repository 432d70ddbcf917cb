namespace Forward.Toolkit.WPF.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;

    using Forward.Toolkit.Extensions;

    /// <summary>
    /// This class is used to generate converters that call a method on or with the converter value.
    /// The parameter is either a MethodInfo or a string in the form:
    /// [typeName.]methodName[|assembly=&lt;name&gt;][|args=&lt;arg1&gt;[;&lt;arg2&gt;...]]
    /// - typeName
    ///     the full name of the type that holds the method. If not given, the type of the converter value is used.
    /// - methodName
    ///     the case-sensitive name of a public static or instance method. If more than one method exists with the same name, the arguments decide which one to use.
    /// - assembly
    ///     the name of the assembly holding the type. Requires the type name to be given.
    /// - args
    ///     the semicolon-separated list of arguments for the method. "$value" is replaced by the converter value, "$culture" by the culture.
    ///     A static method called without arguments gets the converter value as its only argument.
    /// </summary>
    public sealed class CallMethodConverter : ConverterBase
    {
        /// <summary>
        /// The last dotted segment is the method name; everything before it is the type name, e.g.
        /// "System.Math.Abs" gives type "System.Math" and name "Abs".
        /// </summary>
        private static readonly Regex _methodName = new Regex(@"^((?<namespace>([\w\d_]+\.)*[\w\d_]+)\.)?(?<name>[\w\d_]+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Func<object, object> methodToCall = null;
            // A MethodInfo parameter calls a static method with the value as its only argument, or
            // an instance method on the value with no arguments.
            parameter.IfIsOfType<string>(x => methodToCall = this.GetConverterFromString(value, culture, x)).IfIsOfType<MethodInfo>(x => methodToCall = o => (x.IsStatic ? x.Invoke(null, new[] {value}) : x.Invoke(value, null)));

            // Also reached when the parameter is neither a string nor a MethodInfo, or the string
            // does not match the name pattern.
            if (methodToCall == null)
            {
                throw new MissingMethodException();
            }

            return methodToCall(value);
        }

        private Func<object, object> GetConverterFromString(object value, CultureInfo culture, string text)
        {
            var parameterParts = text.Tokenize('|').ToList();
            if (!parameterParts.Any())
            {
                throw new FormatException();
            }

            string args;
            var method = _methodName.Match(parameterParts.First());
            if (!method.Success)
            {
                return null;
            }

            // The type is resolved from the converter value of this call, so a bound value of a
            // different type can resolve a different type.
            var type = GetType(value, parameterParts.Skip(1), method, out args);
            var methodName = method.Groups["name"].Value;
            // Static and instance overloads share one list; the argument count filter decides
            // between them.
            var suitableMethods = type.GetMethods(BindingFlags.Static | BindingFlags.Public).Concat(type.GetMethods(BindingFlags.Instance | BindingFlags.Public)).Where(t => t.Name == methodName).ToList();
            return this.GetMethodByArgs(suitableMethods, args, culture);
        }

        private static Type GetType(object value, IEnumerable<string> parts, Match method, out string args)
        {
            var assemblyAndArgs = parts.Select(t => t.Tokenize('=', false).ToList()).ToList();
            // Every option after the first part must be exactly one key=value pair; a bare option
            // such as "args" fails here.
            if (assemblyAndArgs.Any(t => t.Count() != 2))
            {
                throw new FormatException();
            }

            // Keys are matched case-insensitively; a repeated key throws from ToDictionary.
            var options = assemblyAndArgs.ToDictionary(t => t.First(), t => t.Last(), StringComparer.CurrentCultureIgnoreCase);
            var assemblyName = options.GetValueOrDefault("assembly");
            args = options.GetValueOrDefault("args");
            var hasAssembly = !string.IsNullOrWhiteSpace(assemblyName);
            var hasNamespace = method.Groups["namespace"].Success;
            var finalType = "";

            if (hasAssembly)
            {
                if (!hasNamespace)
                {
                    // An assembly name is only usable together with a type name, because the
                    // assembly-qualified name needs both.
                    throw new TypeLoadException();
                }

                finalType = method.Groups["namespace"].Value + ", " + assemblyName;
            }
            else
            {
                if (hasNamespace)
                {
                    finalType = method.Groups["namespace"].Value;
                }
                else if (value != null)
                {
                    finalType = value.GetType().FullName;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }

            // Throws instead of returning null when the type cannot be found.
            return Type.GetType(finalType, true);
        }

        private Func<object, object> GetMethodByArgs(IEnumerable<MethodInfo> suitableMethods, string args, CultureInfo culture)
        {
            // "$culture" is substituted once here, while "$value" stays a string until each call,
            // since the value differs per call.
            var arguments = args == null ? new object[0] : args.Tokenize(';').Select(t => "$culture".Equals(t, StringComparison.CurrentCultureIgnoreCase) ? culture : (object)t).ToArray();
            suitableMethods = suitableMethods.Where(
                t =>
                {
                    var parameterCount = t.GetParameters().Length;
                    if (t.IsStatic)
                    {
                        // A static method with one parameter also qualifies, since a call without
                        // arguments passes the converter value alone.
                        if (parameterCount == arguments.Length || parameterCount == 1)
                        {
                            return true;
                        }
                    }
                    else if (parameterCount == arguments.Length)
                    {
                        return true;
                    }
                    return false;
                });
            return suitableMethods.Any() ? x =>
            {
                // The template array is copied so replacing "$value" does not leak into later
                // calls.
                var callArguments = (object[])arguments.Clone();
                for (var index = 0; index < callArguments.Length; index++)
                {
                    if ("$value".Equals(callArguments[index] as string, StringComparison.CurrentCultureIgnoreCase))
                    {
                        callArguments[index] = x;
                    }
                }

                // Several overloads with the same argument count cannot be told apart, so the call
                // is refused.
                if (suitableMethods.Count() == 1)
                {
                    return this.CallMethod(suitableMethods.First(), x, callArguments);
                }

                throw new NotSupportedException();
            } : (Func<object, object>)null;
        }

        private object CallMethod(MethodInfo methodInfo, object x, params object[] arguments)
        {
            // Instance methods are invoked on the converter value; argument strings are passed
            // unconverted.
            return methodInfo.IsStatic ? (arguments == null || arguments.Length == 0) ? methodInfo.Invoke(null, new[] { x }) : methodInfo.Invoke(null, arguments) : methodInfo.Invoke(x, arguments);
        }
    }
}
