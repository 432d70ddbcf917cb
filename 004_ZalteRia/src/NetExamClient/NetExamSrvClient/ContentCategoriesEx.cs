/*
 * Reports every category except UserGenerated and None as read-only; Theory gives true.
 */
namespace NetExamClient.NetExamSrvClient
{
    public static class ContentCategoriesEx
    {
        public static bool IsReadonly(this ContentCategories cat)
        {
            return cat != ContentCategories.UserGenerated && cat != ContentCategories.None;
        }
    }
}
