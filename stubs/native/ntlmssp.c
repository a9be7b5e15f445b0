/*
 * Stand-in for ntlmssp.dll, Windows CE's NTLM security package, built as libntlmssp.so. Only the
 * entry point the programs call: NTLMSetUserInfo, which enters a user and password for the
 * device's servers (App.InitialRegistry's FTP user). No server here checks them, so nothing is
 * kept; a user is accepted when it has a name and a password (UTF-16, as CE passes them).
 */
#include <stdint.h>

int NTLMSetUserInfo(const uint16_t *user, const uint16_t *password)
{
    return user != 0 && user[0] != 0 && password != 0;
}
