/*
 * Stand-in for the maker's licence library RtUtility4.0.dll, which cannot be had here.
 * IsComponentLicensed runs the check and always answers that the component is not licensed:
 * no key, setting or start passes it.
 */
#include <stdbool.h>

bool IsComponentLicensed(int component, unsigned int majorVersion, int *pIsLicensed)
{
    (void)component;
    (void)majorVersion;
    *pIsLicensed = 0;
    return true;
}
