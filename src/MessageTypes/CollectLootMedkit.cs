/*
 * Message struct with no fields, so handlers get nothing but the event.
 */
namespace MessageTypes
{
    public struct CollectLootMedkit
    {
    }
}
