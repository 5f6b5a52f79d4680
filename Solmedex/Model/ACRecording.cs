/*
 * Plain data holder for a recording's name, creation time and URL path.
 */
using System;

namespace Solmedex.Model
{
    public class ACRecording
    {
        public string Name { get; set; }
        public DateTime DateCreated { get; set; }
        public string UrlPath { get; set; }
    }
}
