/*
 * The account kind, parsed by name from a token's account_type claim.
 */
namespace Joystix_Pro_Communication.Enums
{
    public enum AccountType
    {
        Trial,
        Full
    }
}
