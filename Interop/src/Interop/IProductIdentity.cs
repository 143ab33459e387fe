/*
 * Declares one read-only string naming the product.
 */
namespace Interop
{
    internal interface IProductIdentity
    {
        string ProductName { get; }
    }
}
