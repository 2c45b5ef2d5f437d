/*
 * Carries out igroup operations by asking the factory for the igroup provider that matches the
 * request's storage system and passing the request on to it. Get, create, add-initiator, rename
 * and remove wrap that call in try/finally, so job logging ends whether the provider returns or
 * throws, and provider exceptions reach the caller unchanged. The two portset operations pass the
 * request on directly, without that job-logging step.
 */
using DataONTAP.C;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System.Management.Automation.Runspaces;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
   public class IgroupManager : IgroupManagement
    {
       /// <summary>
       /// request must be non-null, because StorageSystem is read to pick the provider; the
       /// provider's response is returned as it is.
       /// </summary>
       public GetIgroupResponse GetIgroup(GetIgroupRequest request)
       {
           GetIgroupResponse getResponse = null;

           // Any exception from the provider is passed on to the caller for get, create, add,
           // rename and remove.
           try
           {
               getResponse =
                      StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).GetIgroup(request);
           }
           catch
           {
               // A bare throw keeps the original stack trace, so the real effect of this try is
               // the finally block.
               throw;
           }
           finally
              {   
                           // Runs after success and after an exception alike, so every get call
                           // ends job logging exactly once.
                           PelnetiaLogger.EndJobLogging();
              }
            return getResponse;
       }

       public CreateIgroupResponse CreateIgroup(CreateIgroupRequest request)
       {
           CreateIgroupResponse response = null;

           try
           {
               response =
                      StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).
                      CreateIgroup(request);
           }
           catch
           {
               throw;
           }
           finally
           {
               PelnetiaLogger.EndJobLogging();
           }
           return response;
       }
       public AddInitiatorToIgroupResponse AddInitiatorToIgroup(AddInitiatorToIgroupRequest request)
       {
           AddInitiatorToIgroupResponse response = null;

           try
           {
               response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem)
                   .AddInitiatorToIgroup(request);
           }
           catch
           {
               throw;
           }
           finally
           {
               PelnetiaLogger.EndJobLogging();
           }
           return response;
       }
       /// <summary>
       /// With no try/finally here, EndJobLogging is not called when binding or unbinding a
       /// portset.
       /// </summary>
       public BindIgroupToPortSetResponse BindIgroupToPortset(BindIgroupToPortSetRequest request)
       {
           return StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).BindIgroupToPortset(request);
       }
       public UnBindIgroupFromPortSetResponse UnBindIgroupFromPortset(UnBindIgroupFromPortSetRequest request)
       {
           return StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).UnBindIgroupFromPortset(request);
       }
       public RenameIgroupResponse RenameIgroup(RenameIgroupRequest request)
       {
           RenameIgroupResponse response = null;
           try
           {
               response =
                      StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).RenameIgroup(request);
           }
           catch
           {
               throw;
           }
           finally
           {
               PelnetiaLogger.EndJobLogging();
           }
           return response;
       }

       public RemoveIgroupResponse RemoveIgroup(RemoveIgroupRequest request)
       {
           RemoveIgroupResponse response = null;
           try
           {
               response =
                      StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).RemoveIgroup(request);
           }
           catch
           {
               throw;
           }
           finally
           {    
                   PelnetiaLogger.EndJobLogging();
           }
           return response;
       }
    }
}
