-- The tests' own rows: one buyer, two anchor suppliers tagged to it under one institution, tokens for
-- the buyer and one supplier. Run before the tests, it first removes what an earlier run left.
delete from adm_mst_ttoken where token in ('buyertoken', 'suppliertoken');
delete from bsb_mst_tinstitution where institution_gid = 'TINS1';
delete from bsb_mst_tanchorsupplier where anchorsupplier_gid in ('TANC1', 'TANC2');
delete from bsb_mst_tanchorsuppliertagbuyer where buyer_gid = 'TBUY1';
delete from bsb_mst_tcontact where contact_gid in ('TBUY1', 'TANC1');
delete from bsb_mst_tcontact2mobileno where contact_gid = 'TBUY1';
delete from bsb_mst_tcontact2address where contact_gid = 'TBUY1';
delete from ins_trn_disbursementdetailsforbuyer where buyer_gid = 'TBUY1';
delete from ins_trn_trepaymentdetailsforbuyer where buyer_gid = 'TBUY1';
delete from asm_trn_tanchorsupplierinstitutionquery where invoiceapproval_gid like 'TINV%';
delete from asm_trn_tsupplierinvoice where buyer_gid = 'TBUY1';
delete from adm_mst_tactualbuyermodule where module_gid like 'TMOD%';
insert into adm_mst_ttoken (token, buyer_gid) values ('buyertoken', 'TBUY1');
insert into adm_mst_ttoken (token, anchorsupplier_gid) values ('suppliertoken', 'TANC1');
insert into bsb_mst_tinstitution values ('TINS1', 'First Bank', 'Active');
insert into bsb_mst_tanchorsupplier values ('TANC1', 'AS001', 'Acme Supplies'), ('TANC2', 'AS002', 'Zenith Metals');
insert into bsb_mst_tanchorsuppliertagbuyer values ('TTAG1', 'TANC1', 'TBUY1', 'Bharat Traders', 'TINS1', 'Individual', 100000, 'Active'),
  ('TTAG2', 'TANC2', 'TBUY1', 'Bharat Traders', 'TINS1', 'Institution', 50000, 'Active');
insert into bsb_mst_tcontact (contact_gid, contact_type, first_name, middle_name, last_name, address1, address2, city, state, country_name, postal_code, contact_person_name, mobile_no)
  values ('TBUY1', 'Individual', 'Bharat', 'K', 'Traders', '1 Main Road', '', 'Chennai', 'Tamil Nadu', 'India', '600001', 'Meena Rao', '9123456780');
insert into bsb_mst_tcontact2address (contact_gid, address_type, address1, city) values ('TBUY1', 'Registered', '7 Harbour Street', 'Kochi');
insert into bsb_mst_tcontact (contact_gid, contact_type, lgltrade_name) values ('TANC1', 'Institution', 'Acme Supplies');
insert into bsb_mst_tcontact2mobileno values ('TBUY1', '9876543210');
insert into ins_trn_disbursementdetailsforbuyer values ('TINS1', 'TANC1', 'TBUY1', 30000);
insert into ins_trn_trepaymentdetailsforbuyer values ('TINS1', 'TANC1', 'TBUY1', 10000);
insert into asm_trn_tsupplierinvoice (invoice_gid, anchorsupplier2tag_gid, institution_gid, buyer_gid, anchorsupplier_gid, supplierinvoice_refno, supplierinvoice_amount, status, institution_flag, disbursementflag)
  values ('TINV1', 'TTAG1', 'TINS1', 'TBUY1', 'TANC1', 'REF-OPEN', 5000, 'Pending', 'N', null),
         ('TINV2', 'TTAG1', 'TINS1', 'TBUY1', 'TANC1', 'REF-APPROVED', 2000, 'Approved', 'Y', null),
         ('TINV3', 'TTAG1', 'TINS1', 'TBUY1', 'TANC1', 'REF-DISBURSED', 30000, 'Approved', 'Y', 'Y');
insert into asm_trn_tanchorsupplierinstitutionquery values ('TINV1', 'Y');
insert into adm_mst_tactualbuyermodule values ('TMOD1', 'Invoices', 'app.invoice', '1', null, 1),
  ('TMOD2', 'Approval summary', 'app.approval', '2', 'TMOD1', 1);
