// Stand-in for the BlowFish helper class the scripts carry: Blowfish in CBC mode, handed on to
// BouncyCastle's BlowfishEngine. No padding is removed: the ciphertext is whole 8-byte blocks and
// the callers strip the trailing NULs of zero padding.
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

public class BlowFish
{
    readonly byte[] key;

    /// <summary>The 8-byte initialisation vector each CBC call starts from.</summary>
    public byte[] IV { get; set; }

    public BlowFish(byte[] key)
    {
        this.key = key;
        IV = new byte[8];
    }

    /// <summary>Decrypts whole 8-byte blocks; throws (DataLengthException) when the length is not a multiple of 8.</summary>
    public byte[] Decrypt_CBC(byte[] data)
    {
        BufferedBlockCipher cipher = new BufferedBlockCipher(new CbcBlockCipher(new BlowfishEngine()));
        cipher.Init(false, new ParametersWithIV(new KeyParameter(key), IV));
        return cipher.DoFinal(data);
    }
}
