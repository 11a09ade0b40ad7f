/*
 * Two-valued enum whose members are mainPage and otherPage.
 */
namespace Shared
{
    public enum massageState
    {
        mainPage,
        otherPage
    }
}
