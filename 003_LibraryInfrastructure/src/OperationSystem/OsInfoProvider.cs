/*
 * Describes the OS and the CPU as display strings. GetName maps the major and minor numbers of
 * Environment.OSVersion to a family label, so 6.1 gives the Windows 7 label; other versions fall
 * back to the bare numbers, such as "6.4" or "10.1". GetProcessorName asks WMI for Win32_Processor
 * and returns the first instance's Name, or "<unknown>" when there is none or the query fails.
 */
using System;
using System.Management;

namespace Library.Infrastructure.OperationSystem
{
    /// <inheritdoc />
    public class OsInfoProvider : IOsInfoProvider
    {
        /// <inheritdoc />
        public string GetName()
        {
            var systemKernelVersion = Environment.OSVersion.Version;

            // Major version 10 maps to a label only when the minor number is 0; other minor
            // numbers fall through to the last arm.
            return systemKernelVersion?.Major switch
            {
                10 when systemKernelVersion.Minor == 0 => "Windows 10/Server 2019/Server 2016",
                6 => systemKernelVersion.Minor switch
                {
                    3 => "Windows 8.1/Server 2012 R2",
                    2 => "Windows 8/Server 2012",
                    1 => "Windows 7/Server 2008 R2",
                    0 => "Windows Vista/Server 2008",
                    _ => string.Format("{0}.{1}", systemKernelVersion.Major, systemKernelVersion.Minor)
                },
                5 => systemKernelVersion.Minor switch
                {
                    2 => "Windows XP 64bit/Server 2003/Server 2003 R2",
                    1 => "Windows XP",
                    0 => "Windows 2000",
                    _ => string.Format("{0}.{1}", systemKernelVersion.Major, systemKernelVersion.Minor)
                },
                _ => string.Format("{0}.{1}", systemKernelVersion.Major, systemKernelVersion.Minor),
            };
        }

        /// <inheritdoc />
        public string GetProcessorName()
        {
            try
            {
                using var managementObjectSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                using var managementObjects = managementObjectSearcher.Get();

                foreach (ManagementBaseObject managementObject in managementObjects)
                {
                    // Only the first processor is read; on a multi-socket machine the others are
                    // ignored.
                    return managementObject.Properties["Name"].Value as string;
                }
            }
            catch
            {
                // ignored
            }

            return "<unknown>";
        }
    }
}
