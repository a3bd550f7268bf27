/*
 * Layer kinds backed by long, numbered 0 for none through 3 for import.
 */
namespace fenvovo
{
    /// <summary>
    /// レイヤー属性
    /// </summary>
    public enum LayerType : long
    {
        none,
        main,
        support,
        import
    }
}
