/*
 * An empty class in the LitJson namespace that declares no members.
 */
using LitJson;

namespace LitJson
{
public class JSonBase
{
}

}
