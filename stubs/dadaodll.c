/* Stand-in for dadaodll.dll, the handheld terminal's driver library (barcode scanner, 13.56 MHz
 * RFID reader, PSAM slots); it is not the device. It lets the QuataNix wrappers run here: the
 * barcode in front of the scanner is the text of DADAO_BARCODE, and a card lies in the field when
 * DADAO_CARD holds its 4-byte UID as 8 hex digits. The card's memory lives for the process's life.
 * Timeouts are taken and not waited on. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/random.h>

static int powered, selected, made, psam_type[4] = {-1, -1, -1, -1};
static unsigned char uid[4], classic[64][16], ultralight[16][4];

int BarCodeRead(unsigned char *data, intptr_t *len, int timeout)
{
    const char *text = getenv("DADAO_BARCODE");
    if (!text || !*text) return 0;
    *len = strlen(text);
    memcpy(data, text, *len);
    return 1;
}

int RFIDPowerOn(void) { powered = 1; return 1; }

int RFIDPowerOff(void) { powered = selected = 0; return 1; }

int RFIDSearch(unsigned char *recvbuff, intptr_t *len, int timeout)
{
    const char *card = getenv("DADAO_CARD");
    if (!powered || !card || strlen(card) != 8 || strspn(card, "0123456789abcdefABCDEF") != 8) return 0;
    unsigned long number = strtoul(card, NULL, 16);
    for (int i = 0; i < 4; i++) uid[i] = number >> (24 - 8 * i);
    if (!made) {
        made = 1;
        memcpy(classic[0], uid, 4);
        for (int trailer = 3; trailer < 64; trailer += 4) {
            memset(classic[trailer], 0xFF, 16);
            memcpy(classic[trailer] + 6, "\xFF\x07\x80\x69", 4);
        }
        memcpy(ultralight[0], uid, 4);
    }
    selected = 1;
    memcpy(recvbuff, uid, 4);
    *len = 4;
    return 1;
}

/* Key A is bytes 0-5 of the block's sector trailer, key B bytes 10-15. */
static int authenticated(unsigned char block, const unsigned char *key, unsigned char keytype)
{
    return selected && block < 64 && keytype < 2 && memcmp(classic[block | 3] + 10 * keytype, key, 6) == 0;
}

int RFIDRead(unsigned char blocknum, unsigned char *key, unsigned char keytype, unsigned char *recvBuf, intptr_t *len, int timeout)
{
    if (!authenticated(blocknum, key, keytype)) return 0;
    memcpy(recvBuf, classic[blocknum], 16);
    *len = 16;
    return 1;
}

int RFIDWrite(unsigned char blocknum, unsigned char *key, unsigned char keytype, unsigned char *blkdata, int timeout)
{
    if (!authenticated(blocknum, key, keytype)) return 0;
    memcpy(classic[blocknum], blkdata, 16);
    return 1;
}

int ULRead(unsigned char blocknum, unsigned char *recvBuf, intptr_t *len, int timeout)
{
    if (!selected || blocknum >= 16) return 0;
    memcpy(recvBuf, ultralight[blocknum], 4);
    *len = 4;
    return 1;
}

int ULWrite(unsigned char blocknum, unsigned char *data, int timeout)
{
    if (!selected || blocknum >= 16) return 0;
    memcpy(ultralight[blocknum], data, 4);
    return 1;
}

/* MIFARE value block: value, ~value, value (4 bytes little-endian each), then addr, ~addr, addr, ~addr. */
static int is_value_block(const unsigned char *b)
{
    for (int i = 0; i < 4; i++)
        if (b[i] != b[i + 8] || b[i] != (unsigned char)~b[i + 4]) return 0;
    return b[12] == b[14] && b[13] == b[15] && b[12] == (unsigned char)~b[13];
}

static int add_value(unsigned char blocknum, const unsigned char *key, unsigned char keytype, uint32_t delta)
{
    if (!authenticated(blocknum, key, keytype) || !is_value_block(classic[blocknum])) return 0;
    unsigned char *b = classic[blocknum];
    uint32_t value = (b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24) + delta;
    for (int i = 0; i < 4; i++) {
        b[i] = b[i + 8] = value >> (8 * i);
        b[i + 4] = ~b[i];
    }
    return 1;
}

int increment(unsigned char blocknum, unsigned char *key, int value, unsigned char keytype, int timeout)
{
    return add_value(blocknum, key, keytype, (uint32_t)value);
}

int decrement(unsigned char blocknum, unsigned char *key, int value, unsigned char keytype, int timeout)
{
    return add_value(blocknum, key, keytype, 0u - (uint32_t)value);
}

int RFIDRestore(unsigned char srcblock, unsigned char dskblock, unsigned char *key, unsigned char keytype, int timeout)
{
    if (!authenticated(srcblock, key, keytype) || !authenticated(dskblock, key, keytype) || !is_value_block(classic[srcblock])) return 0;
    memcpy(classic[dskblock], classic[srcblock], 16);
    return 1;
}

static int reset_answer(unsigned char *Response, intptr_t *len)
{
    if (!selected) return 0;
    Response[0] = 0x3B;
    Response[1] = 0x04;
    memcpy(Response + 2, uid, 4);
    *len = 6;
    return 1;
}

int CPUReset(unsigned char *Response, intptr_t *len, int timeout) { return reset_answer(Response, len); }

int DesfireReset(unsigned char *Response, intptr_t *len, int timeout) { return reset_answer(Response, len); }

/* ISO 7816-4: GET CHALLENGE (INS 84) answers Le random bytes then 90 00; any other INS 6D 00. */
static int cos_answer(const unsigned char *cos, int cmdlen, unsigned char *Response, intptr_t *len)
{
    if (cmdlen < 4) return 0;
    int n = 0;
    if (cos[1] == 0x84) {
        n = cmdlen > 4 ? cos[4] : 0;
        getrandom(Response, n, 0);
        Response[n] = 0x90;
        Response[n + 1] = 0x00;
    } else {
        Response[0] = 0x6D;
        Response[1] = 0x00;
    }
    *len = n + 2;
    return 1;
}

int CPUCosCmd(unsigned char *cos, int cmdlen, unsigned char *Response, intptr_t *len, int timeout)
{
    return selected && cos_answer(cos, cmdlen, Response, len);
}

int PSAMReset(unsigned char cardsel, unsigned char type, unsigned char *Response, intptr_t *len, int timeout)
{
    if (cardsel > 3 || type > 1) return 0;
    psam_type[cardsel] = type;
    Response[0] = 0x3B;
    Response[1] = 0x01;
    Response[2] = cardsel + 1;
    *len = 3;
    return 1;
}

int PSAMCosCmd(unsigned char cardsel, unsigned char type, unsigned char *cos, int cmdlen, unsigned char *Response, intptr_t *len, int timeout)
{
    return cardsel < 4 && psam_type[cardsel] == type && cos_answer(cos, cmdlen, Response, len);
}
