/*
 * Hands out a store object through Allocate and takes it back through Release.
 */
using System;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    public interface IConfigStore
    {
        object Allocate();
        void Release(Object store);
    }
}
