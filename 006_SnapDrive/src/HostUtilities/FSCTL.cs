/*
 * Reads native buffers filled by file-system and volume control calls through typed pointer views,
 * and turns their contents into managed objects. RetrievalPointersBuffer, VolumeExtentsBuffer and
 * VolumeBitmapBuffer each cast their base buffer to a header struct once, in the constructor, and
 * index the inline array after it. NtfsRetrievalPointers holds a file's VCN-to-LCN extents and can
 * be trimmed to begin at a given VCN. NtfsVolumeBitmap copies bitmap bytes and turns clear bits
 * into NtfsClusterRange runs of free clusters, which Split can cut into bounded pieces. The
 * remaining types are plain value holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.HostUtilities
{
    /// <summary>
    /// Overlays one 64-bit value with its two 32-bit halves. LowPart shares bytes 0–3 and HighPart
    /// bytes 4–7, so on a little-endian host QuadPart 0x100000002 reads as LowPart 2 and HighPart
    /// 1.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    public struct LARGE_INTEGER
    {
        [FieldOffset(0)]
        public Int64 QuadPart;
        [FieldOffset(0)]
        public int LowPart;
        [FieldOffset(4)]
        public int HighPart;
        public override string ToString()
        {
            return QuadPart.ToString();
        }
    }

    /// <summary>
    /// Both pointers are fixed in the constructor, so reads are valid only while the base buffer's
    /// memory stays allocated and in place.
    /// </summary>
    public class RetrievalPointersBuffer : SafeBuffer
    {
        public const uint DefaultSize = 0x20;

        public unsafe RetrievalPointersBuffer(uint sizeInBytes)
            : base(sizeInBytes)
        {
            _retrievalPointers = (RETRIEVAL_POINTERS_BUFFER*)Buffer;
            // _extents points at the FirstExtent field, so index 0 is that field and higher
            // indexes run past it into the rest of the buffer.
            _extents = &_retrievalPointers->FirstExtent;
        }

        private unsafe RETRIEVAL_POINTERS_BUFFER* _retrievalPointers;

        private unsafe VOLUME_EXTENT* _extents;

        public unsafe int ExtentCount
        {
            get { return (int)_retrievalPointers->ExtentCount; }
        }

        public unsafe Int64 StartingVcn
        {
            get { return _retrievalPointers->StartingVcn.QuadPart; }
        }

        /// <summary>
        /// Reads straight from buffer memory, so callers must keep index below ExtentCount.
        /// </summary>
        public unsafe VOLUME_EXTENT this[int index]
        {
            get { return _extents[index]; }
        }

    }

    /// <summary>
    /// StartingVcn is the first VCN covered; each extent ends just before its NextVcn and carries
    /// its own Length.
    /// </summary>
    public class NtfsRetrievalPointers
    {
        public NtfsRetrievalPointers(Int64 StartingVcnIN)
        {
            StartingVcn = StartingVcnIN;
            Extents = new List<NtfsVolumeExtent>();
        }

        public Int64 StartingVcn { get; private set; }

        public List<NtfsVolumeExtent> Extents { get; private set; }

        /// <summary>
        /// A newStartingVcn at or before the current start changes nothing. Example: StartingVcn
        /// 100, first extent Lcn 5000 Length 50, newStartingVcn 120 gives delta 20, Lcn 5020,
        /// Length 30, StartingVcn 120.
        /// </summary>
        public void TrimFirstExtent( Int64 newStartingVcn )
        {
            if ( Extents.Count == 0 ) return;

            if ( StartingVcn < newStartingVcn )
            {
                Int64 delta = newStartingVcn - StartingVcn;
                Extents[0].Lcn += delta;
                Extents[0].Length -= delta;
                StartingVcn = newStartingVcn;
            }
        }

        /// <summary>
        /// If every extent ends before newStartingVcn, the list empties and StartingVcn resets to
        /// 0.
        /// </summary>
        public void TrimExtentsUpTo( Int64 newStartingVcn )
        {
            if ( Extents.Count == 0 ) return;

            Extents.RemoveAll( x => x.NextVcn < newStartingVcn );
            if ( Extents.Count == 0 )
            {
                StartingVcn = 0;
                return;
            }

            // Recomputes the start from the first surviving extent, because the removed extents no
            // longer anchor the old StartingVcn. Kept extents have NextVcn >= newStartingVcn, so
            // the following trim's delta never exceeds that extent's Length. An extent ending
            // exactly at newStartingVcn drops to Length 0.
            StartingVcn = Extents[0].NextVcn - Extents[0].Length;
            TrimFirstExtent( newStartingVcn );
        }
    }

    public class NtfsVolumeExtent
    {
        public Int64 NextVcn;
        public Int64 Lcn;
        public Int64 Length;
        
        /// <summary>
        /// Length comes from the caller, not from the VOLUME_EXTENT, which supplies only NextVcn
        /// and Lcn.
        /// </summary>
        public NtfsVolumeExtent( VOLUME_EXTENT extent, Int64 length )
        {
            NextVcn = extent.NextVcn.QuadPart;
            Lcn = extent.Lcn.QuadPart;
            Length = length;
        }
    }

    public struct SECTOR_RANGE
    {
        public Int64 Start;
        public Int64 Length;

        public SECTOR_RANGE( Int64 StartIN, Int64 LengthIN )
        {
            Start = StartIN;
            Length = LengthIN;
        }
    }

    public struct BYTE_RANGE
    {
        public Int64 Start;
        public Int64 Length;

        public BYTE_RANGE( Int64 StartIN, Int64 LengthIN )
        {
            Start = StartIN;
            Length = LengthIN;
        }
    }

    public class VolumeExtentsBuffer : SafeBuffer
    {
        public unsafe VolumeExtentsBuffer(uint sizeInBytes)
            : base(sizeInBytes)
        {
            _volumeDiskExtents = (VOLUME_DISK_EXTENTS*)Buffer;
            _extents = &_volumeDiskExtents->FirstExtent;
        }

        private unsafe VOLUME_DISK_EXTENTS* _volumeDiskExtents;

        private unsafe DISK_EXTENT* _extents;

        public unsafe int ExtentsCount
        {
            get { return _volumeDiskExtents->NumberOfDiskExtents; }
        }

        public unsafe DISK_EXTENT this[int index]
        {
            get { return _extents[index]; }
        }

        /// <summary>
        /// Copies ExtentsCount entries into a managed array, so the results stay usable after the
        /// buffer is gone.
        /// </summary>
        public DISK_EXTENT[] GetExtents()
        {
            var ret = new DISK_EXTENT[ExtentsCount];
            for ( int i = 0; i < ret.Length; i++ ) ret[i] = this[i];
            return ret;
        }
    }

    public class VolumeBitmapBuffer : SafeBuffer
    {
        public unsafe VolumeBitmapBuffer(uint sizeInBytes)
            : base(sizeInBytes)
        {
            _volumeBitmapBuffer = (VOLUME_BITMAP_BUFFER*)Buffer;
            _bitmap = &_volumeBitmapBuffer->Buffer;
        }

        private unsafe VOLUME_BITMAP_BUFFER* _volumeBitmapBuffer;

        private unsafe Byte* _bitmap;

        public unsafe Int64 BitmapSize
        {
            get { return _volumeBitmapBuffer->BitmapSize.QuadPart; }
        }

        public unsafe Int64 StartingLcn
        {
            get { return _volumeBitmapBuffer->StartingLcn.QuadPart; }
        }

        /// <summary>
        /// Copies as many bytes as both the bitmap needs and the buffer holds. Example: BufferSize
        /// 1024 leaves 1008 bytes after the two 8-byte header fields, and BitmapSize 20 needs
        /// ceil(20/8) = 3 bytes, so 3 are copied. A 100000-cluster bitmap needing 12500 bytes would
        /// be cut to 1008.
        /// </summary>
        public unsafe Byte[] GetBitmap()
        {
            var totalBytesPossible = BufferSize - 2 * sizeof(LARGE_INTEGER);
            var bytesNeeded = Convert.ToInt64( Math.Ceiling( Convert.ToDouble( BitmapSize ) / 8) );
            var bytesToCopy = Math.Min( totalBytesPossible, bytesNeeded );

            var retValue = new Byte[bytesToCopy];

            for ( int i = 0; i < bytesToCopy; i++ )
                retValue[i] = _bitmap[i];

            return retValue;
        }

        public unsafe Byte this[int index]
        {
            get { return _bitmap[index]; }
        }

    }

    /// <summary>
    /// Covers the half-open interval [Start, Start+Length). Equality and hash are by value.
    /// </summary>
    public class NtfsClusterRange
    {
        public NtfsClusterRange( long StartIN )
        {
            Start = StartIN;
            Length = 0;
        }

        public NtfsClusterRange( long StartIN, long LengthIN )
        {
            Start = StartIN;
            Length = LengthIN;
        }

        public Int64 Start { get; private set; }
        public Int64 Length { get; private set; }

        public override bool Equals( object obj )
        {
            if ( obj == null )
            {
                return false;
            }

            var range = obj as NtfsClusterRange;
            if ( range == null )
            {
                return false;
            }

            return this.Start == range.Start && this.Length == range.Length;
        }

        public bool Equals( NtfsClusterRange range )
        {
            if ( range == null )
            {
                return false;
            }

            return this.Start == range.Start && this.Length == range.Length;
        }

        public override int GetHashCode()
        {
            return (Start.GetHashCode() ^ Length.GetHashCode());
        }

        public void ExtendBy(int extension)
        {
            Length += extension;
        }

        /// <summary>
        /// The end is exclusive, so Start 10 Length 5 is fully before 15 but not before 14.
        /// </summary>
        public bool IsFullyBefore(Int64 lcn)
        {
            return Start + Length <= lcn;
        }

        public bool IsFullyAfter(Int64 lcn)
        {
            return Start > lcn;
        }

        public bool Contains(Int64 lcn)
        {
            return ( lcn >= Start && lcn < Start + Length );
        }

        /// <summary>
        /// Keeps the end and is a no-op if lcn lies outside. Example: Start 10 Length 5 with lcn 12
        /// becomes Start 12 Length 3.
        /// </summary>
        public void TrimToStartWith(Int64 lcn)
        {
            if ( !Contains( lcn ) ) return;

            Length -= ( lcn - Start );
            Start = lcn;
        }

        /// <summary>
        /// Makes lcn the inclusive last cluster and is a no-op if lcn lies outside. Example: Start
        /// 10 Length 5 with lcn 12 becomes Length 3, covering 10–12.
        /// </summary>
        public void TrimToEndWith(Int64 lcn)
        {
            if ( !Contains( lcn ) ) return;

            Length = ( lcn - Start + 1 );
        }

        /// <summary>
        /// Example: Start 0 Length 10 with max 4 gives (0,4), (4,4), (8,2). A Length of 0 or less
        /// yields an empty list, and max must be positive for the loop to advance.
        /// </summary>
        public static List<NtfsClusterRange> Split(NtfsClusterRange clusterRange, Int64 maxClustersInRange)
        {
            var ret = new List<NtfsClusterRange>();

            Int64 clustersRemaining = clusterRange.Length;
            Int64 nextLcn = clusterRange.Start;

            while (clustersRemaining > 0)
            {
                Int64 clustersInThisRange = Math.Min(maxClustersInRange, clustersRemaining);
                ret.Add(new NtfsClusterRange(nextLcn, clustersInThisRange));
                clustersRemaining -= clustersInThisRange;
                nextLcn += clustersInThisRange;
            }

            return ret;
        }
    }




    /// <summary>
    /// LcnMap holds one bit per cluster from StartingLcn. MoreData marks that the volume continues
    /// past this chunk.
    /// </summary>
    public class NtfsVolumeBitmap
    {
        public NtfsVolumeBitmap( VolumeBitmapBuffer buffer, bool MoreDataIN )
        {
            StartingLcn = buffer.StartingLcn;
            RemainingLcnCount = buffer.BitmapSize;
            LcnMap = buffer.GetBitmap();
            MoreData = MoreDataIN;
        }

        public NtfsVolumeBitmap(Int64 StartingLcnIN, Int64 RemainingLcnCountIN, byte[] LcnMapIN, bool MoreDataIN)
        {
            StartingLcn = StartingLcnIN;
            RemainingLcnCount = RemainingLcnCountIN;
            LcnMap = LcnMapIN;
            MoreData = MoreDataIN;
        }

        public Int64 StartingLcn { get; private set; }

        public Int64 EndingLcn { get { return StartingLcn + LcnCount - 1; } }

        public Int64 RemainingLcnCount { get; private set; }

        public byte[] LcnMap { get; private set; }

        public bool MoreData { get; private set; }

        /// <summary>
        /// While more data follows, the chunk covers exactly its bits, so 4 bytes cover 32
        /// clusters. On the last chunk RemainingLcnCount is used, because the final byte may hold
        /// unused bits.
        /// </summary>
        public Int64 LcnCount
        {
            get
            { 
                if ( MoreData )
                    return LcnMap.Length * 8;
                else
                    return RemainingLcnCount;
                    
            }
        }

        
        /// <summary>
        /// Bit j of byte i stands for cluster StartingLcn + i*8 + j, and a clear bit means free.
        /// lcn must lie in [StartingLcn, EndingLcn), or an IndexOutOfRangeException is thrown.
        /// </summary>
        public List<NtfsClusterRange> GetFreeClusterRangesFrom(Int64 lcn)
        {
            if ( lcn < StartingLcn ) throw new IndexOutOfRangeException();
            if ( lcn >= EndingLcn ) throw new IndexOutOfRangeException();

            var ranges = new List<NtfsClusterRange>();
            NtfsClusterRange currentRange = null;

            // Scans from byte 0, not from lcn, and removes the runs before lcn afterwards. A run
            // still open at the end of one byte continues into the next.
            for ( Int64 i = 0 ; i < LcnMap.Length; i++)
            {
                byte b = LcnMap[i];

                if (b == 0x00)
                {
                    // free 0 0 0 0 0 0 0 0
                    if (currentRange == null)
                        currentRange = new NtfsClusterRange( i * 8 + StartingLcn );

                    currentRange.ExtendBy(8);
                }
                else if (b == 0xff)
                {
                    // used 1 1 1 1 1 1 1 1
                    if (currentRange != null)
                    {
                        ranges.Add(currentRange);
                        currentRange = null;
                    }
                }
                else
                {
                    for (byte j = 0; j < 8; j++)
                    {
                        // << binds tighter than &, so this tests bit j. Example: byte 0xF0 at i =
                        // 0 with StartingLcn 100 has bits 0–3 clear, giving a run at 100 of length
                        // 4 that bit 4 closes.
                        bool b1 = (b & 1 << j) == 0;

                        if (b1)
                        {
                            if (currentRange == null)
                                currentRange = new NtfsClusterRange( i * 8 + j + StartingLcn );

                            currentRange.ExtendBy(1);
                        }
                        else
                        {
                            if (currentRange != null)
                            {
                                ranges.Add(currentRange);
                                currentRange = null;
                            }
                        }
                    }
                }
                
            }

            // did we end while in the middle of a range?
            if (currentRange != null)
            {
                ranges.Add(currentRange);
                currentRange = null;
            }


            // clean up the result


            // Remove all ranges before our desired starting point
            ranges.RemoveAll(range => range.IsFullyBefore( lcn ) );

            // On the last chunk, trailing unused bits in the final byte look free, so runs
            // starting past EndingLcn are dropped.
            if ( !MoreData )
            {
                // Remove all extents after the end point
                ranges.RemoveAll(range => range.IsFullyAfter(EndingLcn));
            }
            
            // Only the outer runs are trimmed. Each TrimTo call is a no-op when its point lies
            // outside that run, so a first run starting after lcn keeps its start.
            if ( ranges.Count > 0 )
            {
                // set the cluster ranges to the desired starting and ending points
                ranges[0].TrimToStartWith(lcn);
                ranges[ranges.Count - 1].TrimToEndWith(EndingLcn);
            }

            return ranges;
        }

        
    }



    /// <summary>
    /// The constructor sets ParentActivityId and SecondsRemaining to -1. ActivityId and
    /// CurrentOperation keep their defaults of 0 and null.
    /// </summary>
    public class ProgressRecord
    {
        public ProgressRecord(string activity, int percentComplete, ProgressRecordType recordType, string statusDescription)
        {
            this.Activity = activity;
            this.PercentComplete = percentComplete;
            this.RecordType = recordType;
            this.StatusDescription = statusDescription;

            this.ParentActivityId = -1;
            this.SecondsRemaining = -1;
        }

        public string Activity { get; set; }

        public int ActivityId { get; set; }

        public string CurrentOperation { get; set; }

        public int ParentActivityId { get; set; }

        public int PercentComplete { get; set; }

        public ProgressRecordType RecordType { get; set; }

        public int SecondsRemaining { get; set; }

        public String StatusDescription { get; set; }
    }

}
