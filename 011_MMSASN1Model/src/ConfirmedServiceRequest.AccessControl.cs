/*
 * Builds the outgoing request as an ASN.1 CHOICE, a value that holds exactly one alternative,
 * through the org.bn coder library; this part covers the exchange-data and access-control
 * alternatives. Each alternative has a value field and a boolean flag. Each select method stores
 * its argument in that value field, sets its own flag to true and sets every other flag it names
 * to false, so at most one flag is left true. The is-methods report a flag so callers and coders
 * can tell which alternative is active. PreparedData hands the coders a description of this type
 * that is built once and shared by all instances.
 */
using org.bn;
using org.bn.coders;
using org.bn.attributes;

namespace MMS_ASN1_Model
{
	public partial class ConfirmedServiceRequest : IASN1PreparedElement
	{
		/// <summary>
		/// Built once, when the type is first initialised, by asking the shared coder factory to
		/// prepare element data for typeof(ConfirmedServiceRequest). Because it is static, every
		/// instance returns the same object from PreparedData, and the type is not prepared again
		/// for each request that is encoded or decoded.
		/// </summary>
		private static IASN1PreparedElementData preparedData = CoderFactory.getInstance().newPreparedElementData(typeof(ConfirmedServiceRequest));

		/// <summary>
		/// Makes the exchange-data alternative the active one. The argument is stored without a
		/// null check, so a null value still leaves exchangeData_selected true. Only the flags are
		/// reset; the value fields of the other alternatives keep whatever they held, but with
		/// their flags false they no longer count as selected.
		/// </summary>
		public void selectExchangeData(ExchangeData_Request val)
		{
			// The value is stored before the flags change, but nothing here reads it back. The
			// order matters only if another thread reads this instance while the method runs,
			// since there is no locking.
			exchangeData_ = val;
			// From this point the active alternative is exchangeData. Every following line clears
			// one other flag, so the instance ends with this flag as the only true one among those
			// named here.
			exchangeData_selected = true;
			// The 85 assignments from here to the end of the method give each other alternative's
			// flag a false value. If one is left out, that alternative's flag could stay true next
			// to exchangeData, and the coder could not tell which branch of the choice to use.
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			// getDataExchangeAttributes is a separate alternative from exchangeData, so it is
			// cleared like any other flag.
			getDataExchangeAttributes_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}

		
		/// <summary>
		/// Reports only the flag; it says nothing about whether defineAccessControlList_ holds a
		/// non-null value.
		/// </summary>
		public bool isDefineAccessControlListSelected()
				{
					return defineAccessControlList_selected;
				}
		/// <summary>
		/// Same pattern as selectExchangeData, for the define-access-control-list request. Example:
		/// if changeAccessControl was the active alternative and this is called with a new request
		/// object, defineAccessControlList_selected becomes true and changeAccessControl_selected
		/// becomes false. The old changeAccessControl_ object stays in its field but no longer
		/// counts as selected.
		/// </summary>
		public void selectDefineAccessControlList(DefineAccessControlList_Request val)
		{
			// The reference passed in is stored as is, not copied, so later changes the caller
			// makes to that object show up in this request.
			defineAccessControlList_ = val;
			// Set before the clearing lines. None of those lines touches this flag, so it stays
			// true when the method returns.
			defineAccessControlList_selected = true;
			// From here to the end of the method, each line clears one other alternative's flag.
			// The list matches the one in selectExchangeData, except that exchangeData_selected is
			// cleared in place of this method's own flag.
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			// Clears the exchange-data flag, so a request that was built for exchangeData and then
			// switched to this alternative no longer reports exchangeData as selected.
			exchangeData_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}

		
		/// <summary>
		/// A plain read of the flag; it is true only after selectGetAccessControlListAttributes and
		/// until another select method on this instance clears it.
		/// </summary>
		public bool isGetAccessControlListAttributesSelected()
				{
					return getAccessControlListAttributes_selected;
				}
		/// <summary>
		/// Selects the get-access-control-list-attributes alternative. The argument is stored
		/// without validation, and the other 85 flags are cleared the same way as in the methods
		/// above.
		/// </summary>
		public void selectGetAccessControlListAttributes(GetAccessControlListAttributes_Request val)
		{
			// The earlier value of this field is replaced. The value fields of the other
			// alternatives are not reset, so they can still hold objects from earlier selections.
			getAccessControlListAttributes_ = val;
			// This flag and the value stored just above together form the active choice that
			// isGetAccessControlListAttributesSelected reports.
			getAccessControlListAttributes_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			// Both flags next to this one in the access-control group, exchangeData and
			// defineAccessControlList, are cleared here, so switching from either of them leaves
			// no stale selection behind.
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}

		
		/// <summary>
		/// True only while reportAccessControlledObjects is the alternative most recently chosen
		/// through a select method on this instance.
		/// </summary>
		public bool isReportAccessControlledObjectsSelected()
				{
					return reportAccessControlledObjects_selected;
				}
		/// <summary>
		/// Selects the report-access-controlled-objects alternative. Calling it twice only replaces
		/// the stored value, because the flag is set to true again and the other flags are already
		/// false.
		/// </summary>
		public void selectReportAccessControlledObjects(ReportAccessControlledObjects_Request val)
		{
			// Stores the caller's request object; no default is filled in when the argument is
			// null.
			reportAccessControlledObjects_ = val;
			// This flag becomes the only true one among the flags named in this method.
			reportAccessControlledObjects_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			// The clearing lines come after the value and flag assignments, but none of them names
			// this method's own flag, so their order among themselves does not change the result.
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			deleteAccessControlList_selected = false;
			changeAccessControl_selected = false;
		}

		
		/// <summary>
		/// Returns the flag set by selectDeleteAccessControlList and cleared by every other select
		/// method in this file.
		/// </summary>
		public bool isDeleteAccessControlListSelected()
				{
					return deleteAccessControlList_selected;
				}
		/// <summary>
		/// Selects the delete-access-control-list alternative. Like its neighbours, it resets only
		/// flags and leaves the other value fields as they were.
		/// </summary>
		public void selectDeleteAccessControlList(DeleteAccessControlList_Request val)
		{
			// The reference is kept as is; the instance does not take a copy of the request.
			deleteAccessControlList_ = val;
			// Once this is true, the lines below clear every other flag this method names,
			// including the three other access-control flags.
			deleteAccessControlList_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			// The access-control group from here to the end clears all of its members except
			// deleteAccessControlList, which this method has just set.
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			changeAccessControl_selected = false;
		}

		
		/// <summary>
		/// Reads the flag that selectChangeAccessControl sets. A new instance reports true only if
		/// the flag was set somewhere other than this file.
		/// </summary>
		public bool isChangeAccessControlSelected()
				{
					return changeAccessControl_selected;
				}
		/// <summary>
		/// Selects the change-access-control alternative. Example: after selectExchangeData(a) and
		/// then selectChangeAccessControl(b), exchangeData_selected is false because of the
		/// clearing line below, and changeAccessControl_selected is true. exchangeData_ still
		/// refers to a, and changeAccessControl_ refers to b.
		/// </summary>
		public void selectChangeAccessControl(ChangeAccessControl_Request val)
		{
			// Replaces any earlier change-access-control request held by this instance.
			changeAccessControl_ = val;
			// Set to true before the other flags are cleared. No later line in this method writes
			// to it again.
			changeAccessControl_selected = true;
			status_selected = false;
			getNameList_selected = false;
			identify_selected = false;
			rename_selected = false;
			read_selected = false;
			write_selected = false;
			getVariableAccessAttributes_selected = false;
			defineNamedVariable_selected = false;
			defineScatteredAccess_selected = false;
			getScatteredAccessAttributes_selected = false;
			deleteVariableAccess_selected = false;
			defineNamedVariableList_selected = false;
			getNamedVariableListAttributes_selected = false;
			deleteNamedVariableList_selected = false;
			defineNamedType_selected = false;
			getNamedTypeAttributes_selected = false;
			deleteNamedType_selected = false;
			input_selected = false;
			output_selected = false;
			takeControl_selected = false;
			relinquishControl_selected = false;
			defineSemaphore_selected = false;
			deleteSemaphore_selected = false;
			reportSemaphoreStatus_selected = false;
			reportPoolSemaphoreStatus_selected = false;
			reportSemaphoreEntryStatus_selected = false;
			initiateDownloadSequence_selected = false;
			downloadSegment_selected = false;
			terminateDownloadSequence_selected = false;
			initiateUploadSequence_selected = false;
			uploadSegment_selected = false;
			terminateUploadSequence_selected = false;
			requestDomainDownload_selected = false;
			requestDomainUpload_selected = false;
			loadDomainContent_selected = false;
			storeDomainContent_selected = false;
			deleteDomain_selected = false;
			getDomainAttributes_selected = false;
			createProgramInvocation_selected = false;
			deleteProgramInvocation_selected = false;
			start_selected = false;
			stop_selected = false;
			resume_selected = false;
			reset_selected = false;
			kill_selected = false;
			getProgramInvocationAttributes_selected = false;
			obtainFile_selected = false;
			defineEventCondition_selected = false;
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
			deleteEventAction_selected = false;
			getEventActionAttributes_selected = false;
			reportEventActionStatus_selected = false;
			defineEventEnrollment_selected = false;
			deleteEventEnrollment_selected = false;
			alterEventEnrollment_selected = false;
			reportEventEnrollmentStatus_selected = false;
			getEventEnrollmentAttributes_selected = false;
			acknowledgeEventNotification_selected = false;
			getAlarmSummary_selected = false;
			getAlarmEnrollmentSummary_selected = false;
			readJournal_selected = false;
			writeJournal_selected = false;
			initializeJournal_selected = false;
			reportJournalStatus_selected = false;
			createJournal_selected = false;
			deleteJournal_selected = false;
			getCapabilityList_selected = false;
			fileOpen_selected = false;
			fileRead_selected = false;
			fileClose_selected = false;
			fileRename_selected = false;
			fileDelete_selected = false;
			fileDirectory_selected = false;
			additionalService_selected = false;
			getDataExchangeAttributes_selected = false;
			// Clears the exchange-data flag, which selectExchangeData set at the top of this file.
			exchangeData_selected = false;
			defineAccessControlList_selected = false;
			getAccessControlListAttributes_selected = false;
			reportAccessControlledObjects_selected = false;
			deleteAccessControlList_selected = false;
		}

		

		/// <summary>
		/// The body is empty, so calling this changes no fields: the value fields and flags keep
		/// whatever they held, and any earlier selection stays active.
		/// </summary>
		public void initWithDefaults()
		{
		}

		/// <summary>
		/// The coders read this property to get the shared metadata for this type. It always
		/// returns the static object created once for the class, never a new one for each instance.
		/// </summary>
		public IASN1PreparedElementData PreparedData 
		{
			get
			{
				// Returns the shared static object that all ConfirmedServiceRequest instances use.
				return preparedData;
			}
		}
	}
}
