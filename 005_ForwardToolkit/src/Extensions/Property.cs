using System.ComponentModel;
using System.Linq.Expressions;

namespace Forward.Toolkit.Extensions
{
    /// <summary>
    /// Property names taken from lambdas such as <c>() => Count</c> or <c>x => x.Name</c>.
    /// </summary>
    public static class Property
    {
        public static string GetName(LambdaExpression property)
        {
            var body = property.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>Tells whether the change notification is about the given property of T.</summary>
        public static bool Equals<T>(PropertyChangedEventArgs e, Expression<System.Func<T, object>> property)
        {
            return e.PropertyName == GetName(property);
        }
    }
}
