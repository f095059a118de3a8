/*
 * Three reminder modes with explicit numbers, so reordering the members keeps their values.
 */
namespace Seldevel.Licensing
{
    public enum MaintenanceReminderMode
    {
        Always = 0,
        Never = 1,
        NotUntilDate = 2
    }

}
