/*
 * Request body that serializes the object to JSON once, at construction, as UTF-8 with the
 * application/json media type, so later changes to the object do not alter the body.
 */
using System.Net.Mime;
using System.Text;
using Newtonsoft.Json;

namespace OrgStructure
{
    internal sealed class JsonContent : StringContent
    {
        internal JsonContent(object content) : base(JsonConvert.SerializeObject(content), Encoding.UTF8, MediaTypeNames.Application.Json)
        {
        }
    }
}
