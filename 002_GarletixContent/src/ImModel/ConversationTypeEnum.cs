/*
 * Conversation kinds: 个人 is 1 and 群组 is 2; zero is unnamed.
 */
namespace Garletix.Content.ImModel
{
    public enum ConversationTypeEnum
    {
        个人=1,
        群组=2
    }
}
