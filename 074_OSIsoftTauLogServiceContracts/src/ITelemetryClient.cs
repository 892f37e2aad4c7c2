using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;

namespace OSIsoft.Tau.LogService.Contracts
{
    /// <summary>
    /// Implements an interface for telemetry clients. 
    /// </summary>
    public interface ITelemetryClient
    {
        /// <summary>
        /// Returns ongoing average number of messaging events (Writes) per second
        /// </summary>  
        double MessagingRate { get; }

        /// <summary>
        /// Write an internal error message to the Log Service. Allows
        /// another service to report errors to this service.
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        void InternalError(dynamic message);

        /// <summary>
        /// Asynchronous Write: Posts message to Log Service
        /// </summary>
        /// <param name="value">The object to post</param>
        /// <param name="tenant">The target telemetry partition in the Log Service</param>
        Task<HttpResponseMessage> WriteAsync(dynamic value, string tenant);

        /// <summary>
        /// Asynchronous Write: Posts message to Log Service
        /// </summary>
        /// <param name="value">The object to post</param>
        /// <remarks>Targets the "Default" tenant</remarks>
        Task<HttpResponseMessage> WriteAsync(dynamic value);

        /// <summary>
        /// Synchronous Write: Writes message to Log Service
        /// </summary>      
        /// <param name="value">The object to write</param>
        /// <param name="tenant">The name of the telemetry tenant to write to</param>  
        HttpResponseMessage Write(dynamic value, string tenant);

        /// <summary>
        /// Synchronous Write: Writes message to Log Service. Targets the "Default" tenant
        /// </summary>      
        /// <param name="value">The object to write</param>    
        HttpResponseMessage Write(dynamic value);  

        /// <summary>
        /// Gets set of all telemetry j-schemas from Log Service.
        /// </summary>
        /// <param name="tenant">The target telemetry partition in the Log Service</param>       
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>  
        /// <returns>An IEnumerable set of strings representing the telemetry j-schemas</returns>
        IEnumerable<dynamic> Get(string tenant, DateTime start, DateTime end);      

        /// <summary>
        /// Gets set of all current telemetry j-schemas from Log Service.
        /// </summary>
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>An IEnumerable set of strings representing the telemetry j-schemas</returns>
        /// <remarks>Only gets telemetry for the "Default" tenant</remarks>  
        IEnumerable<dynamic> Get(DateTime start, DateTime end);

        /// <summary>
        /// Gets set of all telemetry j-schemas from Log Service.Gets all data, regardless of tenant.
        /// </summary>        
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>An IEnumerable set of strings representing the telemetry j-schemas</returns>
        IEnumerable<dynamic> GetAll(DateTime start, DateTime end);

        /// <summary>
        /// Gets one page of log events from Log Service Telemetry store.
        /// </summary>
        /// <param name="tenant">The target tenant for the pages</param>
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageCount">The number of projected rows in the search</param>
        /// <param name="nextTenant">Empty string for first page, non empty for subsequnt pages</param>
        /// <param name="nextCreationTime">Empty string for first page, non empty for subsequnt pages</param>
        /// <returns> A paginated set of log events</returns>
        dynamic GetPage(string tenant, DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime);

        /// <summary>
        /// Gets one page of log events from Log Service Telemetry store.
        /// </summary>   
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageCount">The number of projected rows in the search</param>
        /// <param name="nextTenant">Empty string for first page, non empty for subsequnt pages</param>
        /// <param name="nextCreationTime">Empty string for first page, non empty for subsequnt pages</param>
        /// <returns> A paginated set of log events</returns>
        /// <remarks>Only gets telemetry for the "Default" tenant</remarks>  
        dynamic GetPage(DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime);

        /// <summary>
        /// Gets one page of log events from Log Service Telemetry store of all tenants.
        /// </summary>        
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageCount">The number of projected rows in the search</param>
        /// <param name="nextTenant">Empty string for first page, non empty for subsequnt pages</param>
        /// <param name="nextCreationTime">Empty string for first page, non empty for subsequnt pages</param>
        /// <returns> A paginated set of log events</returns>
        dynamic GetAllPage(DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime);

        /// <summary>
        /// Gets set by telemetry type from Log Service. 
        /// </summary>
        /// <param name="tenant">The target tenant</param>
        /// <param name="jschema">The target j-schema</param>    
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>An IEnumerable set of strings representing the telemetry j-schemas</returns>  
        IEnumerable<dynamic> GetByType(string tenant, string jschema, DateTime start, DateTime end);

        /// <summary>
        /// Gets set of telemetry by type j-schemas from Log Service.Gets all data for target j-schema, for the "Default" tenant
        /// </summary>  
        /// <param name="jschema">The target j-schema</param> 
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>An IEnumerable set of strings representing the telemetry j-schemas</returns>
        /// <remarks>Defaults to the "Default" tenant</remarks>
        IEnumerable<dynamic> GetByType(string jschema, DateTime start, DateTime end);

        /// <summary>
        /// Gets set of all telemetry j-schemas from Log Service. Gets all data for target j-schema, across all tenants   
        /// </summary>  
        /// <param name="jschema">The target j-schema</param> 
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>An IEnumerable set of strings representing the telemetry j-schemas</returns>
        IEnumerable<dynamic> GetAllByType(string jschema, DateTime start, DateTime end);

        /// <summary>
        /// Gets one page of typed log events from Log Service Telemetry store.
        /// </summary>   
        /// <param name="tenant">The target tenant</param> 
        /// <param name="jschema">The target telemetry type</param>       
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageCount">The number of projected rows in the search</param>
        /// <param name="nextTenant">Empty string for first page, non empty for subsequnt pages</param>
        /// <param name="nextCreationTime">Empty string for first page, non empty for subsequnt pages</param>
        /// <returns> A paginated set of log events</returns>
        dynamic GetByTypePage(string tenant, string jschema, DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime);

        /// <summary>
        /// Gets one page of typed log events from Log Service Telemetry store. Targets the "Default" tenant.
        /// </summary>       
        /// <param name="jschema">The target j-schema.</param>    
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageCount">The number of projected rows in the search</param>
        /// <param name="nextTenant">Empty string for first page, non empty for subsequnt pages</param>
        /// <param name="nextCreationTime">Empty string for first page, non empty for subsequnt pages</param>
        /// <returns> A paginated set of log events</returns>
        dynamic GetByTypePage(string jschema, DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime);

        /// <summary>
        /// Gets one page of all typed log events from Log Service Telemetry store.
        /// </summary>       
        /// <param name="jschema">The target j-schema.</param>    
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageCount">The number of projected rows in the search</param>
        /// <param name="nextTenant">Empty string for first page, non empty for subsequnt pages</param>
        /// <param name="nextCreationTime">Empty string for first page, non empty for subsequnt pages</param>
        /// <returns> A paginated set of log events</returns>
        dynamic GetAllByTypePage(string jschema, DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime);

        /// <summary>
        /// Get a subset of log events from the Log Service telemetry store.
        /// </summary>
        /// <param name="tenant">The target tenant to retrieve data from</param>   
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>The requested telemetry records as a stream</returns>
        Task<Stream> GetAsync(string tenant, DateTime start, DateTime end);

        /// <summary>
        /// Get all log events from the Log Service telemetry store for the "Default" tenant.
        /// </summary>  
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>The requested telemetry records as a stream</returns>
        Task<Stream> GetAsync(DateTime start, DateTime end);

        /// <summary>
        /// Get all log events from the Log Service telemetry store, across all tenants.
        /// </summary>  
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>The requested telemetry records as a stream</returns>
        Task<Stream> GetAllAsync(DateTime start, DateTime end);

        /// <summary>
        /// Get one page from log events from the Log Service telemetry store, for the requested tenant.
        /// </summary>
        /// <param name="tenant">The tenant to query for telemetry</param> 
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageSize">The size of the page of telemetry to return</param>
        /// <param name="nextTenant">Continuation point</param>
        /// <param name="nextTime">Continuation point</param>
        /// <returns>The requested page of telemetry records as a stream</returns>
        Task<Stream> GetPagedAsync(string tenant, DateTime start, DateTime end, ushort pageSize, string nextTenant, string nextTime);

        /// <summary>
        /// Get one page from log events from the Log Service telemetry store, for the "Default" tenant.
        /// </summary>
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageSize">The size of the page of telemetry to return</param>
        /// <param name="nextTenant">Continuation point</param>
        /// <param name="nextTime">Continuation point</param>
        /// <returns>The requested page of telemetry records as a stream</returns>
        Task<Stream> GetPagedAsync(DateTime start, DateTime end, ushort pageSize, string nextTenant, string nextTime);

        /// <summary>
        /// Get one page from log events from the Log Service telemetry store, across all tenants.
        /// </summary>   
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageSize">The size of the page of telemetry to return</param>
        /// <param name="nextTenant">Continuation point</param>
        /// <param name="nextTime">Continuation point</param>
        /// <returns>The requested page of telemetry records as a stream</returns>
        Task<Stream> GetAllPagedAsync(DateTime start, DateTime end, ushort pageSize, string nextTenant, string nextTime);

        /// <summary>
        /// Get a subset of log events from the Log Service telemetry store that are of the specified telemetry type.
        /// </summary> 
        /// <param name="tenant">The target tenant to retrieve data from</param>   
        /// <param name="jschema">The target telemetry type</param>       
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>The requested telemetry records as a stream</returns>
        Task<Stream> GetByTypeAsync(string tenant, string jschema, DateTime start, DateTime end);

        /// <summary>
        /// Get a subset of log events from the Log Service telemetry store that are of the specified telemetry type and for the "Default" tenant.
        /// </summary>      
        /// <param name="jschema">The target telemetry type</param> 
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>The requested telemetry records as a stream</returns>
        Task<Stream> GetByTypeAsync(string jschema, DateTime start, DateTime end);

        /// <summary>
        /// Get a subset of log events from the Log Service telemetry store that are of the specified telemetry type and across all tenants.</summary>    
        /// <param name="jschema">The target telemetry type</param> 
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <returns>The requested telemetry records as a stream</returns>
        Task<Stream> GetAllByTypeAsync(string jschema, DateTime start, DateTime end);

        /// <summary>
        /// Gets one page of typed log events from Log Service Telemetry store.
        /// </summary>   
        /// <param name="tenant">The target tenant</param> 
        /// <param name="jschema">The target telemetry type</param>       
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageSize">The number of projected rows in the search</param>
        /// <param name="nextTenant">Continuation point</param>
        /// <param name="nextTime">Continuation point</param>
        /// <returns> A paginated set of log events</returns>
        Task<Stream> GetByTypePageAsync(string tenant, string jschema, DateTime start, DateTime end, ushort pageSize, string nextTenant, string nextTime);

        /// <summary>
        /// Gets one page of typed log events from Log Service Telemetry store. Targets the "Default" tenant.
        /// </summary>       
        /// <param name="jschema">The target j-schema.</param>    
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageSize">The number of projected rows in the search</param>
        /// <param name="nextTenant">Continuation point</param>
        /// <param name="nextTime">Continuation point</param>
        /// <returns> A paginated set of log events</returns>
        Task<Stream> GetByTypePageAsync(string jschema, DateTime start, DateTime end, ushort pageSize, string nextTenant, string nextTime);

        /// <summary>
        /// Gets one page of all typed log events from Log Service Telemetry store.
        /// </summary>       
        /// <param name="jschema">The target j-schema.</param>    
        /// <param name="start">Inclusive Start time in UTC format for Log Search</param>
        /// <param name="end">Exclusive End Time in UTC format for Log Search</param>
        /// <param name="pageSize">The number of projected rows in the search</param>
        /// <param name="nextTenant">Continuation point</param>
        /// <param name="nextTime">Continuation point</param>
        /// <returns> A paginated set of log events</returns>
        Task<Stream> GetAllByTypePageAsync(string jschema, DateTime start, DateTime end, ushort pageSize, string nextTenant, string nextTime);

        /// <summary>
        /// Asynchronous Update message on Log Service Telemetry Store.
        /// </summary>
        /// <param name="value">The new information to replace message in the store, and new message to send to bus</param>
        /// <param name="tenant">The tenant that has the telemetry</param>
        Task<HttpResponseMessage> UpdateAsync(dynamic value, string tenant);

        /// <summary>
        /// Asynchronous Update message on Log Service Telemetry Store.
        /// </summary>
        /// <param name="value">The new information to replace message in the store, and new message to send to bus</param>
        /// <remarks>Defaults to the "Default" tenant</remarks> 
        Task<HttpResponseMessage> UpdateAsync(dynamic value);

        /// <summary>
        /// Synchronous Update message on Log Service Telemetry Store.
        /// </summary>
        /// <param name="value">The new information to replace message in the store, and new message to send to bus</param>
        /// <param name="tenant">The tenant that has the telemetry</param>
        HttpResponseMessage Update(dynamic value, string tenant);

        /// <summary>
        /// Synchronous Update message on Log Service Telemetry Store.
        /// </summary>
        /// <param name="value">The new information to replace message in the store, and new message to send to bus</param>
        /// <remarks>Defaults to the "Default" tenant</remarks> 
        HttpResponseMessage Update(dynamic value);

        /// <summary>
        /// Asynchronous Delete message on Log Service Telemetry Store with a given date for the "Default" tenant
        /// </summary>
        /// <param name="time">DateTime of the message to Delete</param>
        Task<System.Net.Http.HttpResponseMessage> DeleteAsync(DateTime time);

        /// <summary>
        /// Asynchronous Delete message on Log Service Telemetry Store with a given date for a target tenant
        /// </summary>
        /// <param name="time">DateTime of the message to Delete</param>
        /// <param name="tenant">The Tenant whose telemetry is to be deleted</param>
        Task<System.Net.Http.HttpResponseMessage> DeleteAsync(DateTime time, string tenant);

        /// <summary>
        /// Synchronous Delete message on Log Service Telemetry Store with a given date for the "Default" tenant
        /// </summary>
        /// <param name="time">DateTime of the message to Delete</param>
        System.Net.Http.HttpResponseMessage Delete(DateTime time);

        /// <summary>
        /// Synchronous Delete message on Log Service Telemetry Store with a given date for a target tenant
        /// </summary>
        /// <param name="time">DateTime of the message to Delete</param>
        /// <param name="tenant">The Tenant whose telemetry is to be deleted</param>
        System.Net.Http.HttpResponseMessage Delete(DateTime time, string tenant);

        /// <summary>
        /// Synchronous Deletes a range of messages on Log Service Telemetry store  
        /// </summary>  
        /// <param name="start">Inclusive Start Time</param>
        /// <param name="end">Exclusive End Time</param>
        HttpResponseMessage DeleteEventsByRange(DateTime start, DateTime end);

        /// <summary>
        /// Synchronous Deletes a range of messages on Log Service Telemetry store   
        /// </summary>
        /// <param name="start">Inclusive Start Time</param>
        /// <param name="end">Exclusive End Time</param>
        /// <param name="tenant">The Tenant whose telemetry is to be deleted</param>
        HttpResponseMessage DeleteEventsByRange(DateTime start, DateTime end, string tenant);

        /// <summary>
        /// Asynchronous Deletes a range of messages on Log Service Telemetry store
        /// </summary>
        /// <param name="start">Inclusive Start Time</param>
        /// <param name="end">Exclusive End Time</param>
        Task<HttpResponseMessage> DeleteEventsByRangeAsync(DateTime start, DateTime end);

        /// <summary>
        /// Asynchronous Deletes a range of messages on Log Service Telemetry store
        /// </summary>
        /// <param name="start">Inclusive Start Time</param>
        /// <param name="end">Exclusive End Time</param>
        /// <param name="tenant">The Tenant whose telemetry is to be deleted</param>
        Task<HttpResponseMessage> DeleteEventsByRangeAsync(DateTime start, DateTime end, string tenant);
    }
}
