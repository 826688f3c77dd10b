/*
 * Holds one shared DES instance. Init creates a random DES key and IV and saves their bytes
 * together as JSON under "secret". InitFromJson reads those bytes back to build Des, so Des stays
 * null until it runs.
 */
using Mahjong.CS_Share.Entities;
using Newtonsoft.Json;
using Proto.ProtoTransfers.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Mahjong.CS_Share.Statics
{
    public class InitDes:Proxy
    {
        public static InitDes Instance { get; } = new InitDes();
        public DES Des { get; private set; }

        private InitDes()
        {
        }

        public override void Init() {
            var des = DES.Create();
            var secretJson = JsonConvert.SerializeObject(des.Key.Concat(des.IV));
            FileReader.Instance.SaveToFile("secret", secretJson, false);
        }

        public void InitFromJson()
        {
            var secret =  JsonConvert.DeserializeObject<Byte[]>(FileReader.Instance.ReadFromFile("secret"));

            // The stored bytes are hashed twice with MD5; the first 8 bytes of the 16-byte digest
            // become the key and the last 8 the IV.
            var temp = MD5.Create().ComputeHash(MD5.Create().ComputeHash(secret));
            Des = new DESCryptoServiceProvider {
                Key=temp.Take(8).ToArray(),
                IV=temp.Skip(8).Take(8).ToArray()
            };
        }
    }
}
