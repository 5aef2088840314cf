using System;
using System.IO;

namespace TaldeLio.Android
{
    /// <summary>
    /// Trieda slúžiaca na uchovávanie potrebných konštánt pre complete.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// statická cesta k databázovému súboru z android adresára
        /// </summary>
        public static string DbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "BarcodeDB.db");

        /// <summary>
        /// statická cesta k stiahnutému APK súboru
        /// </summary>
        public static string APKPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "RalralinBarcode.apk");
    }
}
