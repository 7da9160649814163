/*
 * Wraps an item article response in an item article DTO; the article value is the only field
 * copied.
 */
using Library.Api.Items.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class ItemArticleExtensions
    {
        public static ItemArticleDto ToDto(this ItemArticleResponse itemArticle)
        {
            return new ItemArticleDto
            {
                Article = itemArticle.Article
            };
        }
    }
}
