/*
 * A two-valued outcome, success or failure, with fixed numbers.
 */
namespace PELTARO
{
    public enum GAResultEnum
    {
        Ok = 0,
        Failed = 1
    }
}
