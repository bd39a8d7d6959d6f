// Stand-in for Defective.JSON's JSONObject: src/ only names it in `using JSONObject = Defective.JSON.JSONObject;` and calls no member of it.
namespace Defective.JSON
{
    public class JSONObject
    {
    }
}
