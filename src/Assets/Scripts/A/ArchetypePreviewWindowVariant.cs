/*
 * Declares an empty subclass of the archetype preview window controller that inherits all of its
 * behavior unchanged.
 */
namespace A
{
    internal class ArchetypePreviewWindowVariant : XUiC_ArchetypePreviewWindow
    {
    }
}
