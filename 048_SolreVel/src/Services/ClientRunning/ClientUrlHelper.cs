namespace SolreVel.Services.ClientRunning
{
    using System;

    /// <summary>
    /// Номер экземпляра mPLC в адресе клиента: "http://127.0.0.1:8043/2/index.html" дает 2,
    /// адрес без номера ("http://127.0.0.1:8043") дает 0.
    /// </summary>
    public static class ClientUrlHelper
    {
        public static int GetInstanceNumberFromUrl(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return 0;

            var segments = uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int number;
            return segments.Length > 0 && int.TryParse(segments[0], out number) ? number : 0;
        }
    }
}
