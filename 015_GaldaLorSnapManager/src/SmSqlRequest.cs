/*
 * Bundles one request with its SQL job type and per-object operation results, plus a mutable
 * context dictionary and a start time.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;

namespace GaldaLor.SnapManager
{
  public class SmSqlRequest
  {
    public SmRequest SmRequest;
    public SmSqlJobTypeEnum JobType;
    public List<SmObjectOperationResult> SmSqlObjects;
    public Dictionary<String, Object> SmSqlContext { get; set; }
    public DateTime StartTime { get; set; }
    public SmSqlRequest(SmRequest request, SmSqlJobTypeEnum jobtype, List<SmObjectOperationResult> operationResults)
    {
      // The context always starts empty, and StartTime is taken from local time at construction.
      this.SmSqlContext = new Dictionary<string, Object>();
      SmRequest = request;
      JobType = jobtype;
      SmSqlObjects = operationResults;
      StartTime = DateTime.Now;
    }

  }
}
