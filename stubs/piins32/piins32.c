/*
 * Stand-in for piins32, the native helper library of the Data Archive setup (licence, archive
 * sizing and installation-state calls of SetupDialogs, 079_SetupDialogs/src/DataArchive). Built as
 * libpiins32.so, where Mono resolves [DllImport("piins32")].
 *
 * Licence calls: there is no licence service here, so every licence is refused. GetLicenseInfo and
 * ValidateLicenseForMachine always fail with a status, the expiration call always reports an
 * expired licence, and no machine signature file is made. Nothing lets a licence pass.
 */
#include <stdio.h>
#include <string.h>

#define PI_NO_LICENSE (-15003)

static void copy_out(char *dest, int size, const char *text)
{
    if (dest == NULL || size <= 0)
        return;
    snprintf(dest, (size_t)size, "%s", text);
}

int GetLicenseInfo(const char *licenseFileDirectory, int *maximumPointCount, char *installationID, int sizeOfInstallationID,
                   char *errorMessage, int sizeOfErrorMessage)
{
    (void)licenseFileDirectory;
    *maximumPointCount = 0;
    copy_out(installationID, sizeOfInstallationID, "");
    copy_out(errorMessage, sizeOfErrorMessage, "No valid license: licensing is not available on this machine.");
    return PI_NO_LICENSE;
}

void GetLicenseExpirationTime(const char *licenseFileDirectory, int *hasExpirationTime, int *isExpired, char *expirationTimeString,
                              int sizeOfExpirationTimeString)
{
    (void)licenseFileDirectory;
    *hasExpirationTime = 1;
    *isExpired = 1;
    copy_out(expirationTimeString, sizeOfExpirationTimeString, "");
}

int ValidateLicenseForMachine(const char *licenseFileDirectory, int *currentPercentMatch, int *requiredPercentMatch, char *errorMessage,
                              int sizeOfErrorMessage)
{
    (void)licenseFileDirectory;
    *currentPercentMatch = 0;
    *requiredPercentMatch = 100;
    copy_out(errorMessage, sizeOfErrorMessage, "No valid license: licensing is not available on this machine.");
    return PI_NO_LICENSE;
}

int CreateMachineSignatureFile(const char *fileName, char *errorMessage, int sizeOfErrorMessage)
{
    (void)fileName;
    copy_out(errorMessage, sizeOfErrorMessage, "Machine signature files cannot be made on this machine.");
    return PI_NO_LICENSE;
}

/* Installation state: this machine is never a secondary (collective) node. */
int IsSecondaryNode(void)
{
    return 0;
}

/* Tuning parameters of an installed Data Archive: none is installed here, so every one is unset. */
void GetTuningParameter(const char *name, char *param, int sizeOfParam)
{
    (void)name;
    copy_out(param, sizeOfParam, "");
}
