/*
 * Mailbox categories, numbered in order from Presents at zero.
 */
namespace Assets.Script.Common
{
    public enum MailBoxCategory
    {
        Presents,
        Tickets,
        Gachas,
    }
}
