/*
 * Converter callbacks from an input to a result; the public one is typed and the internal one uses
 * object.
 */
namespace LitJson
{
    public delegate TValue ImporterFunc<TJson,TValue> (TJson input);

    internal delegate object ImporterFunc (object input);
}
