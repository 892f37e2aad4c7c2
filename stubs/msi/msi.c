/*
 * Stand-in for msi.dll, the Windows Installer library that SetupDialogs' MSIHelper
 * (079_SetupDialogs/src/MSIHelper.cs) asks about installed products and components. Built as
 * libmsi.so, where Mono resolves [DllImport("msi.dll")].
 *
 * No product is installed by Windows Installer on this machine, so the product enumeration ends at
 * once (ERROR_NO_MORE_ITEMS), components are not found (INSTALLSTATE_UNKNOWN) and installed files
 * carry no version resource (ERROR_FILE_INVALID).
 */
#define ERROR_FILE_INVALID 1006
#define ERROR_NO_MORE_ITEMS 259
#define INSTALLSTATE_UNKNOWN (-1)

unsigned int MsiEnumRelatedProducts(const void *upgradeCode, int reserved, int index, void *productCode)
{
    (void)upgradeCode; (void)reserved; (void)index; (void)productCode;
    return ERROR_NO_MORE_ITEMS;
}

unsigned int MsiEnumRelatedProductsW(const void *upgradeCode, int reserved, int index, void *productCode)
{
    return MsiEnumRelatedProducts(upgradeCode, reserved, index, productCode);
}

unsigned int MsiEnumRelatedProductsA(const void *upgradeCode, int reserved, int index, void *productCode)
{
    return MsiEnumRelatedProducts(upgradeCode, reserved, index, productCode);
}

int MsiGetComponentPath(const void *product, const void *component, void *path, unsigned int *size)
{
    (void)product; (void)component; (void)path; (void)size;
    return INSTALLSTATE_UNKNOWN;
}

int MsiLocateComponent(const void *component, void *path, unsigned int *size)
{
    (void)component; (void)path; (void)size;
    return INSTALLSTATE_UNKNOWN;
}

int MsiGetFileVersion(const void *filePath, void *version, int *versionSize, void *lang, int *langSize)
{
    (void)filePath; (void)version; (void)versionSize; (void)lang; (void)langSize;
    return ERROR_FILE_INVALID;
}

int MsiGetFileVersionW(const void *filePath, void *version, int *versionSize, void *lang, int *langSize)
{
    return MsiGetFileVersion(filePath, version, versionSize, lang, langSize);
}

int MsiGetFileVersionA(const void *filePath, void *version, int *versionSize, void *lang, int *langSize)
{
    return MsiGetFileVersion(filePath, version, versionSize, lang, langSize);
}
