/*
 * Parameterless delegate that returns an IJsonWrapper each time it is called.
 */
namespace LitJson
{
    public delegate IJsonWrapper WrapperFactory();
}
