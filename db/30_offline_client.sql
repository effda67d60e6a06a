-- NSDL offline client accounts (management/OfflineClient/General.aspx): the table, the insert and
-- update procedures that read the page's XML document, and more static codes for its lists.

-- One column per field of the page's XML rows (the element names, NsdlOfflineAccount_*), plus who
-- made and last changed the row.
create table Trans_NSDLOfflineAccount (
    NsdlOfflineAccount_ID serial primary key,
    NsdlOfflineAccount_FinYear varchar(10), NsdlOfflineAccount_CompanyID varchar(10), NsdlOfflineAccount_DPID varchar(10),
    NsdlOfflineAccount_BranchID varchar(10), NsdlOfflineAccount_SendBranchAsRef1 varchar(1),
    NsdlOfflineAccount_GroupID varchar(10), NsdlOfflineAccount_SendGroupAsRef2 varchar(1),
    NsdlOfflineAccount_AccountCategory varchar(2), NsdlOfflineAccount_BeneficiaryType varchar(5), NsdlOfflineAccount_BeneficiarySubType varchar(5),
    NsdlOfflineAccount_ShortName varchar(50), NsdlOfflineAccount_Occupation varchar(10), NsdlOfflineAccount_CorrespondingBPID varchar(20),
    NsdlOfflineAccount_FirstHolderName varchar(100), NsdlOfflineAccount_FirstHolderFatherHusbandName varchar(100),
    NsdlOfflineAccount_SecondHolderName varchar(100), NsdlOfflineAccount_SecondHolderFatherHusbandName varchar(100),
    NsdlOfflineAccount_ThirdHolderName varchar(100), NsdlOfflineAccount_ThirdHolderFatherHusbandName varchar(100),
    NsdlOfflineAccount_AddressPreference varchar(1),
    NsdlOfflineAccount_FirstHolderPAN varchar(10), NsdlOfflineAccount_SecondHolderPAN varchar(10), NsdlOfflineAccount_ThirdHolderPAN varchar(10),
    NsdlOfflineAccount_NomineeGaurdianIndicator varchar(1), NsdlOfflineAccount_NomineeGaurdianName varchar(100),
    NsdlOfflineAccount_NomineeMinorIndicator varchar(1), NsdlOfflineAccount_MinorNomineeGaurdianName varchar(100),
    NsdlOfflineAccount_DOBMinor varchar(20), NsdlOfflineAccount_DOBMinorNominee varchar(20), NsdlOfflineAccount_StandingInstruction varchar(1),
    NsdlOfflineAccount_BankID varchar(20), NsdlOfflineAccount_BankAccountType varchar(10), NsdlOfflineAccount_BenBankAccountNumber varchar(30),
    NsdlOfflineAccount_RBIReference varchar(50), NsdlOfflineAccount_RBIApprovalDate varchar(20), NsdlOfflineAccount_SEBIRegn varchar(50),
    NsdlOfflineAccount_TaxDeductionStatus varchar(50), NsdlOfflineAccount_LocalAddPresent varchar(1), NsdlOfflineAccount_BankAddPresent varchar(1),
    NsdlOfflineAccount_NomGaurdAddPresent varchar(1), NsdlOfflineAccount_MinorNomGaurdAddPresent varchar(1), NsdlOfflineAccount_FornCorrsAddPresent varchar(1),
    NsdlOfflineAccount_FirstHolderAuthSignatoriesN varchar(5), NsdlOfflineAccount_SecondHolderAuthSignatoriesN varchar(5),
    NsdlOfflineAccount_ThirdHolderAuthSignatoriesN varchar(5),
    NsdlOfflineAccount_SenderReference1 varchar(150), NsdlOfflineAccount_SenderReference2 varchar(150),
    NsdlOfflineAccount_FirstHolderPOAMappingN varchar(5), NsdlOfflineAccount_FirstHolderEmail varchar(100), NsdlOfflineAccount_FirstHolderMobile varchar(20),
    NsdlOfflineAccount_FirstHolderSMSFacility varchar(1), NsdlOfflineAccount_FirstHolderAuthFlag varchar(1), NsdlOfflineAccount_FirstHolderPANFlag varchar(1),
    NsdlOfflineAccount_SecondHolderPOAMappingN varchar(5), NsdlOfflineAccount_SecondHolderEmail varchar(100), NsdlOfflineAccount_SecondHolderMobile varchar(20),
    NsdlOfflineAccount_SecondHolderSMSFacility varchar(1), NsdlOfflineAccount_SecondHolderAuthFlag varchar(1), NsdlOfflineAccount_SecondHolderPANFlag varchar(1),
    NsdlOfflineAccount_ThirdHolderPOAMappingN varchar(5), NsdlOfflineAccount_ThirdHolderEmail varchar(100), NsdlOfflineAccount_ThirdHolderMobile varchar(20),
    NsdlOfflineAccount_ThirdHolderSMSFacility varchar(1), NsdlOfflineAccount_ThirdHolderAuthFlag varchar(1), NsdlOfflineAccount_ThirdHolderPANFlag varchar(1),
    NsdlOfflineAccount_CommodityFlag varchar(1), NsdlOfflineAccount_AuthFlag varchar(1), NsdlOfflineAccount_FirstHolderNoNominationFlag varchar(1),
    NsdlOfflineAccount_CreateUser int, NsdlOfflineAccount_CreateDateTime timestamp,
    NsdlOfflineAccount_ModifyUser int, NsdlOfflineAccount_ModifyDateTime timestamp);

-- Sets the columns of account id from the child elements of one XML row (element name = column
-- name; elements naming no column, and the ID, are left out).
create function NSDLOfflineAccount_SetFields(id int, node xml) returns void language plpgsql as $$
declare f record;
begin
    for f in select c.column_name, x.v
    from xmltable('/*/*' passing node columns n text path 'local-name()', v text path '.') x
    join information_schema.columns c on c.table_schema = current_schema() and c.table_name = 'trans_nsdlofflineaccount'
        and c.column_name = lower(x.n)
    where c.column_name <> 'nsdlofflineaccount_id' loop
        execute format('update Trans_NSDLOfflineAccount set %I = $1 where NsdlOfflineAccount_ID = $2', f.column_name) using f.v, id;
    end loop;
end $$;

-- Inserts one account per row found at the XPath DataTableName of doc. Result sets: the new
-- account, its ID (Column1), then its holders, nominee, bank and address details (the page reads
-- Tables[1] and names the table it adds next, Table6).
create function Insert_Trans_NSDLOfflineAccount(dp varchar, doc text, userid int, DataTableName varchar)
returns setof refcursor language plpgsql as $$
declare node xml; newid int; c refcursor;
begin
    for node in select x.node from xmltable(DataTableName passing cast(doc as xml) columns node xml path '.') x loop
        insert into Trans_NSDLOfflineAccount (NsdlOfflineAccount_DPID, NsdlOfflineAccount_CreateUser, NsdlOfflineAccount_CreateDateTime)
            values (dp, userid, localtimestamp) returning NsdlOfflineAccount_ID into newid;
        perform NSDLOfflineAccount_SetFields(newid, node);
    end loop;
    if newid is null then
        raise exception 'No offline account rows at % in the document.', DataTableName;
    end if;
    open c for select NsdlOfflineAccount_ID, NsdlOfflineAccount_ShortName, NsdlOfflineAccount_AccountCategory
        from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ID = newid;
    return next c; c := null;
    open c for select newid as "Column1";
    return next c; c := null;
    open c for select NsdlOfflineAccount_FirstHolderName, NsdlOfflineAccount_SecondHolderName, NsdlOfflineAccount_ThirdHolderName
        from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ID = newid;
    return next c; c := null;
    open c for select NsdlOfflineAccount_NomineeGaurdianIndicator, NsdlOfflineAccount_NomineeGaurdianName
        from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ID = newid;
    return next c; c := null;
    open c for select NsdlOfflineAccount_BankID, NsdlOfflineAccount_BankAccountType, NsdlOfflineAccount_BenBankAccountNumber
        from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ID = newid;
    return next c; c := null;
    open c for select NsdlOfflineAccount_LocalAddPresent, NsdlOfflineAccount_BankAddPresent, NsdlOfflineAccount_FornCorrsAddPresent
        from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ID = newid;
    return next c;
end $$;

-- Updates the account named by NsdlOfflineAccount_ID in each row at the XPath DataTableName of doc.
create function Update_Trans_NSDLOfflineAccount(dp varchar, doc text, userid int, DataTableName varchar)
returns void language plpgsql as $$
declare r record;
begin
    for r in select x.node, x.id from xmltable(DataTableName passing cast(doc as xml)
             columns node xml path '.', id int path 'NsdlOfflineAccount_ID') x loop
        update Trans_NSDLOfflineAccount set NsdlOfflineAccount_ModifyUser = userid, NsdlOfflineAccount_ModifyDateTime = localtimestamp
            where NsdlOfflineAccount_ID = r.id;
        if not found then
            raise exception 'Offline account % does not exist.', coalesce(r.id::text, '(no ID)');
        end if;
        perform NSDLOfflineAccount_SetFields(r.id, r.node);
    end loop;
end $$;

insert into master_nsdlstaticdatacode values (31, 'Beneficiary Type / Sub type', 4, 1, 'NRI Repatriable'),
    (32, 'Beneficiary Type / Sub type', 4, 2, 'NRI Non-Repatriable'), (33, 'Occupation', null, null, 'Professional'),
    (34, 'Occupation', null, null, 'Retired');
