/*
 * Recording record with an id, a name, a start time and a list of playback Format entries.
 */
using System;
using System.Collections.Generic;

namespace Solmedex.Model
{
    public class BBBRecording
    {
        public string RecordID { get; set; }
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public List<Format> Playbacks { get; set; }
    }
}
