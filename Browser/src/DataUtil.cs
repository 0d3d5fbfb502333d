/*
 * Reads field k from g's string form; a null g gives "".
 */
using System;

namespace Browser
{
    public class DataUtil
    {
        public static string Gt3(object g, string k)
        {
            return belmeza.client.RecordFields.Gt3(Convert.ToString(g), k);
        }
    }
}
