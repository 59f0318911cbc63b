// Stand-in for the vendor's native cipher library (CipherWrapperCppLib_x64.dll): the six functions that
// CipherWrapper imports, over Crypto++. RSA keys are PKCS#1 DER, signatures RSA PKCS#1 v1.5 with SHA-256,
// digests SHA-256, encryption Kalyna (DSTU 7624:2014) in CBC mode with a random IV in front of the ciphertext.
// Output buffers come from malloc; each function returns 0 on success and -1 on failure.
#include <cstdlib>
#include <cstring>
#include <string>
#include <crypto++/filters.h>
#include <crypto++/kalyna.h>
#include <crypto++/modes.h>
#include <crypto++/osrng.h>
#include <crypto++/rsa.h>
#include <crypto++/sha.h>

#define EXPORT extern "C" __attribute__((visibility("default")))

using namespace CryptoPP;

static AutoSeededRandomPool Rng;
static const int KeyLength = 32;

static int Output(const std::string& data, unsigned char** buffer, int* size)
{
    *buffer = (unsigned char*)malloc(data.size() + 1);
    memcpy(*buffer, data.data(), data.size());
    *size = (int)data.size();
    return 0;
}

static int Failure(unsigned char** buffer, int* size)
{
    *buffer = nullptr;
    *size = 0;
    return -1;
}

EXPORT int generateRSAKeys(unsigned char** privKey, int* privKeySize, unsigned char** pubKey, int* pubKeySize, int keyBitLength)
{
    try
    {
        RSA::PrivateKey privateKey;
        privateKey.Initialize(Rng, keyBitLength);
        std::string privateDer, publicDer;
        StringSink privateSink(privateDer), publicSink(publicDer);
        privateKey.DEREncodePrivateKey(privateSink);
        RSA::PublicKey(privateKey).DEREncodePublicKey(publicSink);
        Output(privateDer, privKey, privKeySize);
        return Output(publicDer, pubKey, pubKeySize);
    }
    catch (...)
    {
        Failure(pubKey, pubKeySize);
        return Failure(privKey, privKeySize);
    }
}

// The key sizes that the wrapper passes are not the keys' own: each key carries its size.
EXPORT int createSign(const unsigned char* privKey, int privKeySize, const unsigned char* hash, int hashSize, unsigned char** signature, int* signatureSize, int)
{
    try
    {
        RSA::PrivateKey privateKey;
        StringSource source(privKey, privKeySize, true);
        privateKey.BERDecodePrivateKey(source, false, privKeySize);
        RSASS<PKCS1v15, SHA256>::Signer signer(privateKey);
        std::string result;
        StringSource(hash, hashSize, true, new SignerFilter(Rng, signer, new StringSink(result)));
        return Output(result, signature, signatureSize);
    }
    catch (...)
    {
        return Failure(signature, signatureSize);
    }
}

EXPORT int verifySign(const unsigned char* pubKey, int pubKeySize, const unsigned char* msg, int msgSize, const unsigned char* signature, int signatureSize, int)
{
    try
    {
        RSA::PublicKey publicKey;
        StringSource source(pubKey, pubKeySize, true);
        publicKey.BERDecodePublicKey(source, false, pubKeySize);
        RSASS<PKCS1v15, SHA256>::Verifier verifier(publicKey);
        return verifier.VerifyMessage(msg, msgSize, signature, signatureSize) ? 0 : -1;
    }
    catch (...)
    {
        return -1;
    }
}

EXPORT int computeHash(const unsigned char* msg, int msgSize, unsigned char** hash, int* hashSize, int)
{
    std::string digest(SHA256::DIGESTSIZE, '\0');
    SHA256().CalculateDigest((CryptoPP::byte*)&digest[0], msg, msgSize);
    return Output(digest, hash, hashSize);
}

EXPORT int dstu7624256Encrypt(const unsigned char* key, const unsigned char* msg, int msgLen, unsigned char** encMsg, int* encMsgLen)
{
    try
    {
        std::string result(Kalyna256::BLOCKSIZE, '\0');
        Rng.GenerateBlock((CryptoPP::byte*)&result[0], result.size());
        CBC_Mode<Kalyna256>::Encryption encryption(key, KeyLength, (const CryptoPP::byte*)result.data());
        StringSource(msg, msgLen, true, new StreamTransformationFilter(encryption, new StringSink(result)));
        return Output(result, encMsg, encMsgLen);
    }
    catch (...)
    {
        return Failure(encMsg, encMsgLen);
    }
}

EXPORT int dstu7624256Decrypt(const unsigned char* key, const unsigned char* encMsg, int encMsgLen, unsigned char** msg, int* msgLen)
{
    try
    {
        if (encMsgLen < (int)Kalyna256::BLOCKSIZE)
        {
            return Failure(msg, msgLen);
        }
        CBC_Mode<Kalyna256>::Decryption decryption(key, KeyLength, encMsg);
        std::string result;
        StringSource(encMsg + Kalyna256::BLOCKSIZE, encMsgLen - Kalyna256::BLOCKSIZE, true, new StreamTransformationFilter(decryption, new StringSink(result)));
        return Output(result, msg, msgLen);
    }
    catch (...)
    {
        return Failure(msg, msgLen);
    }
}
