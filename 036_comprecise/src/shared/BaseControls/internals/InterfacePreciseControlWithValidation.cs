/*
 * Lets a control hand callers its validation handler object.
 */
namespace com.precise.shared.BaseControls.internals
{
    public interface InterfacePreciseControlWithValidation
    {
        PreciseControlWithValidation getValidationHandler();
    }
}
